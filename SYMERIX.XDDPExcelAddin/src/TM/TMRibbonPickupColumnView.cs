using System;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// Ribbon part for the split button with three items: show changed columns only, show changed
    /// columns of the selected spec only, and show all columns. InitializeComponent must run before
    /// the handlers or Dispose, since they read the fields it sets.
    /// </summary>
    public class TMRibbonPickupColumnView : ITMRibbonPartView, IDisposable
    {
        #region プロパティ

        /// <summary>
        /// ボタン
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonSplitButton _splBtn;

        /// <summary>
        /// 変更列のみ表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _pickupColumnTMButton;

        /// <summary>
        /// 選択仕様変更列のみ表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _pickupSelColumnTMButton;

        /// <summary>
        /// 全列表示
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonButton _showAllColumnButton;

        #endregion

        /// <summary>
        /// TM抽出ボタン（変更列のみ表示）のInitializeComponent
        /// </summary>
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            // 変更列のみ表示
            _pickupColumnTMButton = ribbon.Factory.CreateRibbonButton();
            _pickupColumnTMButton.Label = "変更列のみ表示";
            _pickupColumnTMButton.OfficeImageId = @"OutlineHideDetail";

            _pickupSelColumnTMButton = ribbon.Factory.CreateRibbonButton();
            _pickupSelColumnTMButton.Label = "選択仕様変更列のみ表示";
            _pickupSelColumnTMButton.OfficeImageId = @"SpeakByRows";

            // 全列表示
            _showAllColumnButton = ribbon.Factory.CreateRibbonButton();
            _showAllColumnButton.Label = "全列表示";
            _showAllColumnButton.OfficeImageId = @"OutlineShowDetail";

            // Itemの追加
            ribbon.pickupColumnTMSplitButton.Items.Add(_pickupColumnTMButton);
            ribbon.pickupColumnTMSplitButton.Items.Add(_pickupSelColumnTMButton);
            ribbon.pickupColumnTMSplitButton.Items.Add(_showAllColumnButton);

            // 親ボタンの表示/非表示切替のためにTagに退避
            ribbon.pickupColumnTMSplitButton.Tag = _pickupColumnTMButton; // 適当

            // 親ボタン
            ribbon.pickupColumnTMSplitButton.OfficeImageId = _pickupColumnTMButton.OfficeImageId;

            _pickupColumnTMButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupColumnTMSplitButton_Click);
            _pickupSelColumnTMButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupColumnTMSplitButton_Click);
            _showAllColumnButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupColumnTMSplitButton_Click);
            ribbon.pickupColumnTMSplitButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupColumnTMSplitButton_Click);
            _splBtn = ribbon.pickupColumnTMSplitButton;
        }

        /// <summary>
        /// イベントハンドラの解除
        /// </summary>
        public void Dispose()
        {
            // Removing a newly built delegate works because delegates on the same method and
            // target compare equal. If InitializeComponent never ran, the fields are null and this
            // throws.
            _pickupColumnTMButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupColumnTMSplitButton_Click);
            _pickupSelColumnTMButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupColumnTMSplitButton_Click);
            _showAllColumnButton.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupColumnTMSplitButton_Click);
            _splBtn.Click -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.pickupColumnTMSplitButton_Click);
        }
        /// <summary>
        /// TM抽出ボタンクリック時のイベントハンドラ
        /// </summary>
        private void pickupColumnTMSplitButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            Microsoft.Office.Tools.Ribbon.RibbonButton btn;
            // The show-all button bypasses TMRibbonView.SplitButton_Click. Every other sender, the
            // split button itself included, acts as the button that call returns.
            if (sender == _showAllColumnButton)
            {
                btn = _showAllColumnButton;
            }
            else
            {
                btn = TMRibbonView.SplitButton_Click(_splBtn, sender);
            }

            Microsoft.Office.Interop.Excel.Range calcRange = null;
            Microsoft.Office.Interop.Excel.Range selCalcRange = null;

            TMRibbonView ribbonView = TMRibbonView.Instance;

            TMPickupSearchConditionItem searchConditionItem = ribbonView._pickupSearchConditionItemView.SearchConditionItem;

            // 変更列のみ表示
            if (btn == _pickupColumnTMButton)
            {
                // The rows-order calc range is narrowed to the columns the pickup selection item
                // allows. A null range stays null through GetSelectionIntersect.
                calcRange = TMPickupProc.GetTMCalcRange(ribbonView.TmNameRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows);

                selCalcRange = ribbonView.SelectionState.GetSelectionIntersect(calcRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByColumns, ribbonView._pickupSelectionItemView.SelectRangeItem);

                TMPickupProc.TMHidden(selCalcRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows, searchConditionItem, true);
            }
            else if (btn == _pickupSelColumnTMButton)
            {
                calcRange = ribbonView.SelectionState.GetSelectEntireTMRange(ribbonView.TmNameRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows);
                // Null when the selection does not cross the TM, and then nothing is hidden.
                if (calcRange != null)
                {
                    System.Boolean flg = false;

                    #region 仕様補足情報に文言が存在するかを判定 存在する場合選択セルの参照元行に含める

                    // Only runs when the setting is on and a reference-name cell exists. flg
                    // becomes true when any row of any selected area is that cell's row, and both
                    // loops stop at the first match.
                    if (SYMERIX.XDDPExcelAddin.Properties.Settings.Default.ENV_SETTING_REF_TMPICKUP_SHOWPARENT
                    && ribbonView.TmRefNameRange != null)
                    {
                        for (Int32 i = 1; i <= ribbonView.SelectionState._selectTMRange.Areas.Count; i++)
                        {
                            Microsoft.Office.Interop.Excel.Range rng = ribbonView.SelectionState._selectTMRange.Areas[i];

                            for (Int32 cntRow = 1; cntRow <= rng.Rows.Count; cntRow++)
                            {
                                if (ribbonView.TmRefNameRange.Row == rng.Rows[cntRow].Row)
                                {
                                    flg = true;
                                    break;
                                }
                            }

                            if (flg)
                            {
                                break;
                            }
                        }
                    }

                    selCalcRange = ribbonView.SelectionState.GetSelectionIntersect(calcRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByColumns, ribbonView._pickupSelectionItemView.SelectRangeItem);

                    #endregion

                    // When the reference row is selected, a copy of the condition with true as its
                    // third argument is used instead. The shared condition item therefore stays
                    // unchanged, and the copy is disposed right after hiding.
                    if (flg == false)
                    {
                        TMPickupProc.TMHidden(selCalcRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows, searchConditionItem, true);
                    }
                    else
                    {
                        // あるときは、抽出条件に参照元諸元を含める

                        using (TMPickupSearchConditionItem newItem = new TMPickupSearchConditionItem(searchConditionItem.Name, searchConditionItem.SearchCodition, true, searchConditionItem.MultiOrFlag, searchConditionItem.RowPickup, searchConditionItem.ColumnPickup))
                        {
                            TMPickupProc.TMHidden(selCalcRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows, newItem, true);
                        }
                    }
                }
            }
            else if (btn == _showAllColumnButton)
            {
                calcRange = TMPickupProc.GetTMRange(ribbonView.TmNameRange);
                if (calcRange != null)
                {
                    selCalcRange = ribbonView.SelectionState.GetSelectionIntersect(calcRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByColumns, ribbonView._pickupSelectionItemView.SelectRangeItem);

                    // Show-all unhides only within the columns the selection item allows, so
                    // columns outside them stay as they are.
                    TMPickupProc.ShowRange(selCalcRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByColumns);
                }
            }

            calcRange = null;
            selCalcRange = null;
        }

        /// <summary>
        /// シートがTMシートならボタンが押下できるように更新【イベントハンドラ】
        /// </summary>
        public void UpdateChangeTMSheetEventHandler(Object sender, EventArgs e)
        {
            TMRibbonView ribbonView = sender as TMRibbonView;

            // プロパティではなくイベント中はセルの選択状態によって押下可能かどうかを判定する必要がある。
            if (ribbonView != null)
            {
                _pickupColumnTMButton.Enabled = ribbonView.Active;
                _pickupSelColumnTMButton.Enabled = ribbonView.Active;
                _showAllColumnButton.Enabled = ribbonView.Active;
                // The split button's own face follows the button held in its Tag. It must be
                // refreshed after the items' Enabled values change.
                _splBtn.ButtonEnabled = ((Microsoft.Office.Tools.Ribbon.RibbonButton)_splBtn.Tag).Enabled;
            }
        }

        /// <summary>
        /// 参考情報編集可能かどうかで押下可能かを更新【イベントハンドラ】
        /// </summary>
        public void UpdateChangeTMCellEventHandler(Object sender, EventArgs e)
        {
            TMRibbonView ribbonView = sender as TMRibbonView;
            if (ribbonView != null)
            {
                // Only the selected-spec item depends on the cell selection: it is enabled when
                // _row is set.
                _pickupSelColumnTMButton.Enabled = ribbonView.SelectionState._row;
                _splBtn.ButtonEnabled = ((Microsoft.Office.Tools.Ribbon.RibbonButton)_splBtn.Tag).Enabled;
            }
        }
    }

}
