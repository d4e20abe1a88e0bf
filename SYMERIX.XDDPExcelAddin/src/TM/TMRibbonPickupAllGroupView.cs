using System;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// This is the ribbon split button that shows only changed columns or all columns of outline
    /// group 1–4, or hides the selected TM columns.
    /// </summary>
    public class TMRibbonPickupAllGroupView : ITMRibbonPartView, IDisposable
    {
        #region プロパティ

        /// <summary>
        /// ボタン
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonSplitButton _splBtn;

        /// <summary>
        /// TM抽出対象領域非表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _hideSelectTMButton;

        /// <summary>
        /// グループ1の変更列のみ表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _pickup1GroupColumnTMButton;

        /// <summary>
        /// グループ2の変更列のみ表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _pickup2GroupColumnTMButton;

        /// <summary>
        /// グループ3の変更列のみ表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _pickup3GroupColumnTMButton;

        /// <summary>
        /// グループ4の変更列のみ表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _pickup4GroupColumnTMButton;

        /// <summary>
        /// グループ1の全列表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _show1GroupColumnButton;

        /// <summary>
        /// グループ2の全列表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _show2GroupColumnButton;

        /// <summary>
        /// グループ3の全列表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _show3GroupColumnButton;

        /// <summary>
        /// グループ4の全列表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _show4GroupColumnButton;

        #endregion

        /// <summary>
        /// TM参照列諸元情報フィルタボタン（まとめて選択）のInitializeComponent
        /// </summary>
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            // 変更列のみ表示
            _pickup1GroupColumnTMButton = ribbon.Factory.CreateRibbonButton();
            _pickup1GroupColumnTMButton.Label = "グループ1の変更列のみ表示";
            _pickup1GroupColumnTMButton.OfficeImageId = @"_1";
            _pickup2GroupColumnTMButton = ribbon.Factory.CreateRibbonButton();
            _pickup2GroupColumnTMButton.Label = "グループ2の変更列のみ表示";
            _pickup2GroupColumnTMButton.OfficeImageId = @"_2";
            _pickup3GroupColumnTMButton = ribbon.Factory.CreateRibbonButton();
            _pickup3GroupColumnTMButton.Label = "グループ3の変更列のみ表示";
            _pickup3GroupColumnTMButton.OfficeImageId = @"_3";
            _pickup4GroupColumnTMButton = ribbon.Factory.CreateRibbonButton();
            _pickup4GroupColumnTMButton.Label = "グループ4の変更列のみ表示";
            _pickup4GroupColumnTMButton.OfficeImageId = @"_4";

            // 全列表示
            _show1GroupColumnButton = ribbon.Factory.CreateRibbonButton();
            _show1GroupColumnButton.Label = "グループ1の全列表示";
            _show1GroupColumnButton.OfficeImageId = @"A";
            _show2GroupColumnButton = ribbon.Factory.CreateRibbonButton();
            _show2GroupColumnButton.Label = "グループ2の全列表示";
            _show2GroupColumnButton.OfficeImageId = @"B";
            _show3GroupColumnButton = ribbon.Factory.CreateRibbonButton();
            _show3GroupColumnButton.Label = "グループ3の全列表示";
            _show3GroupColumnButton.OfficeImageId = @"C";
            _show4GroupColumnButton = ribbon.Factory.CreateRibbonButton();
            _show4GroupColumnButton.Label = "グループ4の全列表示";
            _show4GroupColumnButton.OfficeImageId = @"D";

            _hideSelectTMButton = ribbon.Factory.CreateRibbonButton();
            _hideSelectTMButton.Label = "TM抽出対象領域非表示";
            _hideSelectTMButton.OfficeImageId = @"HideDetails";

            // Itemの追加
            ribbon.pickupAllGroupTMSplitButton.Items.Add(_pickup1GroupColumnTMButton);
            ribbon.pickupAllGroupTMSplitButton.Items.Add(_pickup2GroupColumnTMButton);
            ribbon.pickupAllGroupTMSplitButton.Items.Add(_pickup3GroupColumnTMButton);
            ribbon.pickupAllGroupTMSplitButton.Items.Add(_pickup4GroupColumnTMButton);
            ribbon.pickupAllGroupTMSplitButton.Items.Add(_show1GroupColumnButton);
            ribbon.pickupAllGroupTMSplitButton.Items.Add(_show2GroupColumnButton);
            ribbon.pickupAllGroupTMSplitButton.Items.Add(_show3GroupColumnButton);
            ribbon.pickupAllGroupTMSplitButton.Items.Add(_show4GroupColumnButton);
            ribbon.pickupAllGroupTMSplitButton.Items.Add(_hideSelectTMButton);

            // 親ボタンの表示/非表示切替のためにTagに退避
            ribbon.pickupAllGroupTMSplitButton.Tag = _pickup1GroupColumnTMButton; // 適当

            // 親ボタン
            ribbon.pickupAllGroupTMSplitButton.OfficeImageId = _pickup1GroupColumnTMButton.OfficeImageId;

            _pickup1GroupColumnTMButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _pickup2GroupColumnTMButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _pickup3GroupColumnTMButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _pickup4GroupColumnTMButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _show1GroupColumnButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _show2GroupColumnButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _show3GroupColumnButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _show4GroupColumnButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _hideSelectTMButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            ribbon.pickupAllGroupTMSplitButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);

            _splBtn = ribbon.pickupAllGroupTMSplitButton;
        }

        private void pickupAllGroupTMSplitButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // All ten Click handlers come here. The pressed button comes from
            // TMRibbonView.SplitButton_Click.
            Microsoft.Office.Tools.Ribbon.RibbonButton btn = TMRibbonView.SplitButton_Click(_splBtn, sender);

            // status true:表示 false:非表示
            Boolean status = false;
            // 0 means no group action, which is left only by the hide button or an unmatched
            // button.
            Int32 grouplevel = 0;

            TMRibbonView ribbonView = TMRibbonView.Instance;
            if (btn == _pickup1GroupColumnTMButton)
            {
                grouplevel = 1;
            }
            else if (btn == _pickup2GroupColumnTMButton)
            {
                grouplevel = 2;
            }
            else if (btn == _pickup3GroupColumnTMButton)
            {
                grouplevel = 3;
            }
            else if (btn == _pickup4GroupColumnTMButton)
            {
                grouplevel = 4;
            }
            else if (btn == _show1GroupColumnButton)
            {
                grouplevel = 1;
                status = true;
            }
            else if (btn == _show2GroupColumnButton)
            {
                grouplevel = 2;
                status = true;
            }
            else if (btn == _show3GroupColumnButton)
            {
                grouplevel = 3;
                status = true;
            }
            else if (btn == _show4GroupColumnButton)
            {
                grouplevel = 4;
                status = true;
            }
            else if (btn == _hideSelectTMButton)
            {
                Microsoft.Office.Interop.Excel.Range tmRng = TMPickupProc.GetTMRange(ribbonView.TmNameRange);

                // Whole columns are hidden where the selection meets the TM range, searched by
                // columns.
                ribbonView.SelectionState.GetSelectionIntersect(tmRng, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByColumns, ribbonView._pickupSelectionItemView.SelectRangeItem)
                    .EntireColumn.Hidden = true;

                // This drops the reference to the COM range.
                tmRng = null;
            }

            // This runs for the eight group buttons only, with the level set above.
            if (grouplevel != 0)
            {
                Microsoft.Office.Interop.Excel.Range tmRng = TMPickupProc.GetTMRange(ribbonView.TmNameRange);

                Microsoft.Office.Interop.Excel.Range selRange = ribbonView.SelectionState.GetSelectionIntersect(tmRng, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByColumns, ribbonView._pickupSelectionItemView.SelectRangeItem);
                TMPickupProc.ShowRangeOutlineGroupColumn(grouplevel, status, selRange);

                tmRng = null;
                selRange = null;
            }
        }

        /// <summary>
        /// イベントハンドラの解除
        /// </summary>
        public void Dispose()
        {
            // A new delegate for the same method and target counts as equal, so -= removes the
            // handler added in InitializeComponent.
            _pickup1GroupColumnTMButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _pickup2GroupColumnTMButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _pickup3GroupColumnTMButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _pickup4GroupColumnTMButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _show1GroupColumnButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _show2GroupColumnButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _show3GroupColumnButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _show4GroupColumnButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _hideSelectTMButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
            _splBtn.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupAllGroupTMSplitButton_Click);
        }

        /// <summary>
        /// シートがTMシートならボタンが押下できるように更新【イベントハンドラ】
        /// </summary>
        public void UpdateChangeTMSheetEventHandler(Object sender, EventArgs e)
        {
            // If the sender is not a TMRibbonView, no button changes.
            TMRibbonView ribbonView = sender as TMRibbonView;

            // プロパティではなくイベント中はセルの選択状態によって押下可能かどうかを判定する必要がある。
            if (ribbonView != null)
            {
                _pickup1GroupColumnTMButton.Enabled = ribbonView.Active;
                _pickup2GroupColumnTMButton.Enabled = ribbonView.Active;
                _pickup3GroupColumnTMButton.Enabled = ribbonView.Active;
                _pickup4GroupColumnTMButton.Enabled = ribbonView.Active;
                _show1GroupColumnButton.Enabled = ribbonView.Active;
                _show2GroupColumnButton.Enabled = ribbonView.Active;
                _show3GroupColumnButton.Enabled = ribbonView.Active;
                _show4GroupColumnButton.Enabled = ribbonView.Active;
                // The parent button follows the button kept in Tag, which is the group 1 pick-up
                // button, so it tracks ribbonView.Active.
                _splBtn.ButtonEnabled = ((Microsoft.Office.Tools.Ribbon.RibbonButton)_splBtn.Tag).Enabled;
            }
        }

        /// <summary>
        /// 参考情報編集可能かどうかで押下可能かを更新【イベントハンドラ】
        /// </summary>
        public void UpdateChangeTMCellEventHandler(Object sender, EventArgs e)
        {
        }
    }
}
