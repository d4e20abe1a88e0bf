/*
 * Ribbon split button with two expand commands for the pickup management sheet: expand one level,
 * or expand all levels. Both menu items and the split button share one click handler. It asks
 * TMRibbonView.SplitButton_Click which item applies and gets ranges from TMPickupProc for the
 * current TM selection. It then hides columns or calls TMBlankHidden. The update handlers enable
 * both items and copy the enabled state of the item in the split button's Tag to the button face.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// ピックアップ管理表開閉用分割ボタン。
    /// </summary>
    public class TMRibbonExpandView : ITMRibbonPartView
    {
        private Microsoft.Office.Tools.Ribbon.RibbonSplitButton _splBtn;
        private Microsoft.Office.Tools.Ribbon.RibbonButton _expandTMButton;
        private Microsoft.Office.Tools.Ribbon.RibbonButton _expandAllTMButton;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="ribbon"></param>
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            _expandTMButton = ribbon.Factory.CreateRibbonButton();
            _expandTMButton.Label = "変更列のみの展開(1階層のみ)";
            _expandTMButton.OfficeImageId = "OutlineExpand";
            _expandAllTMButton = ribbon.Factory.CreateRibbonButton();
            _expandAllTMButton.Label = "変更列のみの展開(全階層)";
            _expandAllTMButton.OfficeImageId = "OutlineExpandAll";
            ribbon.expandTMSplitButton.Items.Add(_expandTMButton);
            ribbon.expandTMSplitButton.Items.Add(_expandAllTMButton);
            ribbon.expandTMSplitButton.Tag = _expandTMButton;
            ribbon.expandTMSplitButton.OfficeImageId = _expandTMButton.OfficeImageId;
            _expandTMButton.Click += expandTMSplitButton_Click;
            _expandAllTMButton.Click += expandTMSplitButton_Click;
            ribbon.expandTMSplitButton.Click += expandTMSplitButton_Click;
            _splBtn = ribbon.expandTMSplitButton;
        }
        /// <summary>
        /// 廃棄処理
        /// </summary>
        public void Dispose()
        {
            // Requires InitializeComponent to have run, because the button fields are null until
            // then.
            _expandTMButton.Click -= expandTMSplitButton_Click;
            _expandAllTMButton.Click -= expandTMSplitButton_Click;
            _splBtn.Click -= expandTMSplitButton_Click;
        }

        /// <summary>
        /// 開閉ボタン押下イベントです。
        /// </summary>
        private void expandTMSplitButton_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // The returned button decides which expand runs; any other value does nothing.
            Microsoft.Office.Tools.Ribbon.RibbonButton toolButton = TMRibbonView.SplitButton_Click(_splBtn, sender);
            TMRibbonView view = TMRibbonView.Instance;
            Excel.Range expandRange = null;
            Excel.Range expandAfterRange = null;
            try
            {
                if (toolButton == _expandTMButton)
                {
                    // Either out range may come back null, and each is used only when it is set.
                    TMPickupProc.GetExpand1Range(view.SelectionState._selectTMRange, view.TmNameRange, out expandRange, out expandAfterRange);
                    if (expandAfterRange != null)
                    {
                        expandAfterRange.EntireColumn.Hidden = true;
                    }
                    if (expandRange != null)
                    {
                        TMPickupProc.TMBlankHidden(expandRange, Excel.XlSearchOrder.xlByRows, false, true);
                    }
                }
                else if (toolButton == _expandAllTMButton)
                {
                    expandRange = TMPickupProc.GetExpandAllRange(view.SelectionState._selectTMRange, view.TmNameRange);
                    if (expandRange != null)
                    {
                        TMPickupProc.TMBlankHidden(expandRange, Excel.XlSearchOrder.xlByRows, false, true);
                    }
                }
            }
            finally
            {
                // Clearing the locals drops the references to the Excel range objects after use.
                expandRange = null;
                expandAfterRange = null;
            }
        }

        /// <summary>
        /// リボンにシートアクティブ時の更新を行う。
        /// </summary>
        /// <param name="sender">送信元インスタンス</param>
        /// <param name="e">イベントデータ</param>
        public void UpdateChangeTMSheetEventHandler(object sender, EventArgs e)
        {
            TMRibbonView view = sender as TMRibbonView;
            if (view != null)
            {
                // On a sheet change both items follow view.Active alone, whatever the cell
                // selection is.
                _expandTMButton.Enabled = view.Active;
                _expandAllTMButton.Enabled = view.Active;
                // The split button face takes the enabled state of the item in Tag, which is set
                // to the one-level item at initialization.
                _splBtn.ButtonEnabled = ((Microsoft.Office.Tools.Ribbon.RibbonButton)_splBtn.Tag).Enabled;
            }
        }

        /// <summary>
        /// リボンにセル更新時の更新を行う。
        /// </summary>
        /// <param name="sender">送信元インスタンス</param>
        /// <param name="e">イベントデータ</param>
        public void UpdateChangeTMCellEventHandler(object sender, EventArgs e)
        {
            TMRibbonView view = sender as TMRibbonView;
            if (view != null)
            {
                bool enable = false;
                // Enables the items only for a single-cell selection whose state has _column set;
                // a multi-cell selection disables both.
                if (!view.SelectionState._multiCell && view.SelectionState._column)
                {
                    enable = true;
                }
                _expandTMButton.Enabled = enable;
                _expandAllTMButton.Enabled = enable;
                _splBtn.ButtonEnabled = ((Microsoft.Office.Tools.Ribbon.RibbonButton)_splBtn.Tag).Enabled;
            }
        }
    }
}
