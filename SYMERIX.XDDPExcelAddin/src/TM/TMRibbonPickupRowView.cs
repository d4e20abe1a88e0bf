/*
 * Adds three buttons under a ribbon split button that filter the rows of the TM area: changed
 * specs only, specs affected by the selected column, or all specs. Each branch first narrows its
 * range with SelectionState.GetSelectionIntersect, using the current selection-item setting. The
 * result then goes to TMPickupProc.TMHidden together with the search-condition item, or to
 * ShowRange for show-all. All children and the split button's face share one handler. The Tag
 * holds the first child, and the face mirrors that child's icon and enabled state.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
    using System;
    using Microsoft.Office.Tools.Ribbon;
    using Excel = Microsoft.Office.Interop.Excel;
    /// <summary>
    /// 統合ドキュメント拡張毎のRibbonコントロール(変更絞込、選択列絞込、すべて表示)
    /// </summary>
    public class TMRibbonPickupRowView : ITMRibbonPartView, IDisposable {
        //一つのコントロールだったが、横方向に長くなりすぎて、見づらいため、splitButtonにした。
        private RibbonSplitButton _splBtn;
        private RibbonButton _pickupRowTMButton;
        private RibbonButton _pickupSelRowTMButton;
        private RibbonButton _showAllRowButton;

        /// <summary>
        /// This must run before the other members, because they use the fields it sets.
        /// </summary>
        public void InitializeComponent(MIXDDPRibbon ribbon) {
            _pickupRowTMButton = ribbon.Factory.CreateRibbonButton();
            _pickupRowTMButton.Label = "変更仕様のみ表示";
            _pickupRowTMButton.OfficeImageId = "DrillOut";

            _pickupSelRowTMButton = ribbon.Factory.CreateRibbonButton();
            _pickupSelRowTMButton.Label = "選択列の影響仕様のみ表示";
            _pickupSelRowTMButton.OfficeImageId = "SpeakByColumns";

            _showAllRowButton = ribbon.Factory.CreateRibbonButton();
            _showAllRowButton.Label = "全仕様表示";
            _showAllRowButton.OfficeImageId = "DrillInto";

            ribbon.pickupRowTMSplitButton.Items.Add(_pickupRowTMButton);
            ribbon.pickupRowTMSplitButton.Items.Add(_pickupSelRowTMButton);
            ribbon.pickupRowTMSplitButton.Items.Add(_showAllRowButton);

            ribbon.pickupRowTMSplitButton.Tag = _pickupRowTMButton;
            ribbon.pickupRowTMSplitButton.OfficeImageId = _pickupRowTMButton.OfficeImageId;

            _pickupRowTMButton.Click     += new RibbonControlEventHandler(pickupRowTMSplitButtonn_Click);
            _pickupSelRowTMButton.Click  += new RibbonControlEventHandler(pickupRowTMSplitButtonn_Click);
            _showAllRowButton.Click      += new RibbonControlEventHandler(pickupRowTMSplitButtonn_Click);
            ribbon.pickupRowTMSplitButton.Click += new RibbonControlEventHandler(pickupRowTMSplitButtonn_Click);
            _splBtn = ribbon.pickupRowTMSplitButton; //リソース解放対象オブジェクト
        }

        public  void Dispose() {
            _pickupRowTMButton.Click   -= new RibbonControlEventHandler(pickupRowTMSplitButtonn_Click);
            _pickupSelRowTMButton.Click-= new RibbonControlEventHandler(pickupRowTMSplitButtonn_Click); 
            _showAllRowButton.Click    -= new RibbonControlEventHandler(pickupRowTMSplitButtonn_Click);
            // Each new delegate here equals the one that was added, having the same target and
            // method, so these lines do unsubscribe.
            _splBtn.Click              -= new RibbonControlEventHandler(pickupRowTMSplitButtonn_Click);
        }
        private void pickupRowTMSplitButtonn_Click(object sender, RibbonControlEventArgs e) {
            RibbonButton button;
            
            //すべて表示のみsplitButtonがくっついてこないので、それだけ対策。
            if (sender == _showAllRowButton) {
                button = _showAllRowButton;
            } else {
                button = TMRibbonView.SplitButton_Click(_splBtn, sender);
            }
            
            Excel.Range processRange = null;
            TMRibbonView ribbonView = TMRibbonView.Instance;
            // The condition is read once per click, so each filter uses whatever is set in the
            // search-condition view at that moment.
            TMPickupSearchConditionItem condItem = ribbonView._pickupSearchConditionItemView.SearchConditionItem;

            if (button == _pickupRowTMButton) {
                processRange = TMPickupProc.GetTMCalcRange(ribbonView.TmNameRange, Excel.XlSearchOrder.xlByColumns);
                TMPickupProc.TMHidden(ribbonView.SelectionState.GetSelectionIntersect(processRange, Excel.XlSearchOrder.xlByRows,
                                                                                ribbonView._pickupSelectionItemView.SelectRangeItem),
                                     Excel.XlSearchOrder.xlByColumns, condItem, true);
            } else if (button == _pickupSelRowTMButton) {
                processRange = ribbonView.SelectionState.GetSelectEntireTMRange(ribbonView.TmNameRange, Excel.XlSearchOrder.xlByColumns);
                // A null range leaves the rows unchanged.
                if (processRange != null) {
                    // This shifts the selected range down two rows, keeping its size, before the
                    // intersection.
                    processRange = processRange.get_Offset(2, 0);
                    TMPickupProc.TMHidden(ribbonView.SelectionState.GetSelectionIntersect(processRange, Excel.XlSearchOrder.xlByRows,
                                                                                    ribbonView._pickupSelectionItemView.SelectRangeItem),
                                          Excel.XlSearchOrder.xlByColumns, condItem, true);
                }
            } else if (button == _showAllRowButton) {
                processRange = TMPickupProc.GetTMRange(ribbonView.TmNameRange);
                if (processRange != null) {
                    TMPickupProc.ShowRange(ribbonView.SelectionState.GetSelectionIntersect(processRange, Excel.XlSearchOrder.xlByRows,
                                                                            ribbonView._pickupSelectionItemView.SelectRangeItem),
                                            Excel.XlSearchOrder.xlByRows);
                }
            }
            processRange = null;
        }

        public void UpdateChangeTMSheetEventHandler(Object sender, EventArgs e) {
            TMRibbonView ribbonView = sender as TMRibbonView;
            if (ribbonView != null) {
                _pickupRowTMButton.Enabled    = ribbonView.Active;
                _pickupSelRowTMButton.Enabled = ribbonView.Active;
                _showAllRowButton.Enabled     = ribbonView.Active;
                _splBtn.ButtonEnabled = ((RibbonButton)_splBtn.Tag).Enabled;
            }
        }
        public void UpdateChangeTMCellEventHandler(Object sender, EventArgs e) {
            TMRibbonView ribbonView = sender as TMRibbonView;
            if (ribbonView != null) {
                // Only this child follows the selection. The other children keep the state set by
                // the sheet handler, and the face stays tied to _pickupRowTMButton through Tag.
                _pickupSelRowTMButton.Enabled = ribbonView.SelectionState._column;
                _splBtn.ButtonEnabled = ((RibbonButton)_splBtn.Tag).Enabled;
            }
        }

    }
}
