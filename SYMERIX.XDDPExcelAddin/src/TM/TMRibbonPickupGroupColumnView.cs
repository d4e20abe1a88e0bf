/*
 * Adds two buttons under a ribbon split button that act on the column group around the selected
 * cell. One button hands the matched range to TMPickupProc.TMBlankHidden, and the other unhides
 * its columns. Both child buttons and the split button's own face share one click handler, which
 * asks TMRibbonView.SplitButton_Click which child to act on. The split button's Tag holds the
 * first child, and the face mirrors that child's icon and enabled state.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
    using System;
    using Microsoft.Office.Tools.Ribbon;
    using Excel = Microsoft.Office.Interop.Excel;
    /// <summary>
    /// 統合ドキュメント拡張毎のRibbonコントロール(変更絞込グループ化列のみ、変更非表示絞込)
    /// </summary>
    public class TMRibbonPickupGroupColumnView : ITMRibbonPartView, IDisposable {
        //一つのコントロールだったが、横方向に長くなりすぎて、見づらいため、splitButtonにした。
        private RibbonSplitButton _splBtn;
        private RibbonButton _pickupSelGroupColumnTMButton;
        private RibbonButton _showSelGroupColumnButton;

        /// <summary>
        /// This must run before any other member, because the handlers and Dispose use the fields
        /// it assigns.
        /// </summary>
        public void InitializeComponent(MIXDDPRibbon ribbon) {
            _pickupSelGroupColumnTMButton = ribbon.Factory.CreateRibbonButton();
            _pickupSelGroupColumnTMButton.Label = "選択列グループ変更列のみ表示";
            _pickupSelGroupColumnTMButton.OfficeImageId = "HeaderFooterPositionFooterFromBottom";

            _showSelGroupColumnButton = ribbon.Factory.CreateRibbonButton();
            _showSelGroupColumnButton.Label = "選択列グループ全表示";
            _showSelGroupColumnButton.OfficeImageId = "HeaderFooterPositionHeaderFromTop";

            ribbon.pickupGroupColumnTMSplitButton.Items.Add(_pickupSelGroupColumnTMButton);
            ribbon.pickupGroupColumnTMSplitButton.Items.Add(_showSelGroupColumnButton);

            ribbon.pickupGroupColumnTMSplitButton.Tag = _pickupSelGroupColumnTMButton;
            ribbon.pickupGroupColumnTMSplitButton.OfficeImageId = _pickupSelGroupColumnTMButton.OfficeImageId;

            _pickupSelGroupColumnTMButton.Click += new RibbonControlEventHandler(pickupGroupColumnTMSplitButton_Click);
            _showSelGroupColumnButton.Click += new RibbonControlEventHandler(pickupGroupColumnTMSplitButton_Click);
            ribbon.pickupGroupColumnTMSplitButton.Click += new RibbonControlEventHandler(pickupGroupColumnTMSplitButton_Click);
            _splBtn = ribbon.pickupGroupColumnTMSplitButton;
        }

        /// <summary>
        /// 選択列だけ表示するボタンクリック時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  void pickupGroupColumnTMSplitButton_Click(object sender, RibbonControlEventArgs e) {
            // Clicks on the face and on either child all arrive here, and the helper maps the
            // sender to the child button to act on.
            RibbonButton button = TMRibbonView.SplitButton_Click(_splBtn, sender);
            TMRibbonView ribbonView = TMRibbonView.Instance;
            if (button == _pickupSelGroupColumnTMButton) {
                // Both branches look up the same range from the stored selection and the named TM
                // range. A null result leaves the sheet unchanged.
                Excel.Range matchRange = TMPickupProc.GetSameColumOutlineRange(ribbonView.SelectionState._selectTMRange,
                                                                               ribbonView.TmNameRange, GET_TMROW_TYPE.TM_PICKUPCALCRANGE);
                if (matchRange != null) {
                    TMPickupProc.TMBlankHidden(matchRange, Excel.XlSearchOrder.xlByRows, false, true);
                    matchRange = null;
                }
            } else if (button == _showSelGroupColumnButton) {
                Excel.Range matchRange = TMPickupProc.GetSameColumOutlineRange(ribbonView.SelectionState._selectTMRange,
                                                                               ribbonView.TmNameRange, GET_TMROW_TYPE.TM_PICKUPCALCRANGE);
                if (matchRange != null) {
                    // This unhides whole columns, not just the matched cells.
                    matchRange.EntireColumn.Hidden = false;
                    matchRange = null;
                }
            }
        }
        /// <summary>
        /// Each -= builds a new delegate, but it still removes the earlier subscription because
        /// delegates compare equal by target and method.
        /// </summary>
        public void Dispose() {
            _pickupSelGroupColumnTMButton.Click       -= new RibbonControlEventHandler(pickupGroupColumnTMSplitButton_Click);
            _showSelGroupColumnButton.Click           -= new RibbonControlEventHandler(pickupGroupColumnTMSplitButton_Click);
            _splBtn.Click                             -= new RibbonControlEventHandler(pickupGroupColumnTMSplitButton_Click);
        }

        public void UpdateChangeTMSheetEventHandler(Object sender, EventArgs e) {
            TMRibbonView ribbonView = sender as TMRibbonView;
            if (ribbonView != null) {
                _pickupSelGroupColumnTMButton.Enabled = ribbonView.Active;
                _showSelGroupColumnButton.Enabled = ribbonView.Active;
                _splBtn.ButtonEnabled = ((RibbonButton)_splBtn.Tag).Enabled;
            }
        }
        public void UpdateChangeTMCellEventHandler(Object sender, EventArgs e) {
            TMRibbonView ribbonView = sender as TMRibbonView;
            if (ribbonView != null) {
                bool activeFlag = false;
                // Both buttons are enabled only for a single-cell selection with the _column flag
                // set, so any multi-cell selection disables them.
                if (!ribbonView.SelectionState._multiCell &&
                    ribbonView.SelectionState._column) {
                    activeFlag = true;
                }
                _pickupSelGroupColumnTMButton.Enabled = activeFlag;
                _showSelGroupColumnButton.Enabled = activeFlag;
                _splBtn.ButtonEnabled = ((RibbonButton)_splBtn.Tag).Enabled;
            }
        }
    }
}
