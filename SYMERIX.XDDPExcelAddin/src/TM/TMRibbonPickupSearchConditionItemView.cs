/*
 * Keeps a ribbon drop-down of pickup search conditions in step with a list of
 * TMPickupSearchConditionItem objects, whose positions match the drop-down items one for one. The
 * list always starts with two built-in entries, and when the active sheet has a search condition
 * table, rows read from the cells below its named cell are added after them. Each rebuild clears
 * the list, disposing the old items, then refills it, and only afterwards rebuilds the drop-down,
 * because CreateDropDown copies the list's order. The chosen index can be written back into the
 * named cell, so that reopening the sheet selects the same entry again. InitializeComponent must
 * run before the other members, since it binds the drop-down control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class TMRibbonPickupSearchConditionItemView : ITMRibbonPartView, IDisposable
    {
        private List<TMPickupSearchConditionItem> _searchConditionList = new List<TMPickupSearchConditionItem>();

        /// <summary>
        /// Matches text whose first character is neither whitespace nor the digit 0, so "abc"
        /// matches but "", " a" and "0x" do not.
        /// </summary>
        private const string _SEARCHCONDITION_NOEMPTY_NON0 = @"^(?=\S)(?!0).*$";

        public TMRibbonPickupSearchConditionItemView()
        { 
        }

        private RibbonDropDown _searchConditionItemDropDown;
        /// <summary>
        /// The named cell of the active sheet's search condition table; it holds the saved
        /// selection index and anchors the table region.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range _tmNameRange;

        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            _searchConditionItemDropDown = ribbon.tmSearchConditoinItemDropDown;
            _searchConditionItemDropDown.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(_searchConditionItemDropDown_SelectionChanged);
            _searchConditionItemDropDown.Label = "";

            InitSelectItem();
            CreateDropDown();
        }

        public void Dispose()
        {
            _searchConditionItemDropDown.Items.Clear();
            // A new delegate for the same method and target still matches the one added in
            // InitializeComponent, so this removes that handler.
            _searchConditionItemDropDown.SelectionChanged -= new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(_searchConditionItemDropDown_SelectionChanged);

            foreach (var dd in _searchConditionList)
                dd.Dispose();
            _searchConditionList.Clear();
        }

        public void UpdateChangeTMSheetEventHandler(object sender, EventArgs e)
        {
            if (sender is TMRibbonView)
            {
                if (TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.SEARCHCONDTIONTABLE, out _tmNameRange))
                    CreateSelectItem();
                else
                    InitSelectItem();

                // Runs after the list is rebuilt so the saved index is checked against the new
                // item count.
                CreateDropDown();
            }
        }

        public void UpdateChangeTMCellEventHandler(object sender, EventArgs e)
        {
        }

        public TMPickupSearchConditionItem SearchConditionItem
        {
            // Relies on the list and the drop-down items sharing the same order and count.
            get { return _searchConditionList[_searchConditionItemDropDown.SelectedItemIndex]; }
        }

        private void _searchConditionItemDropDown_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            // Saves the index only when the setting is on; CreateDropDown reads it back from the
            // cell's text.
            if (_tmNameRange != null && Properties.Settings.Default.ENV_SETTING_TMSEACHCONDITION_SAVEINDEX)
                _tmNameRange.Value2 = _searchConditionItemDropDown.SelectedItemIndex;
        }

        private void CreateDropDown()
        {
            _searchConditionItemDropDown.Items.Clear();
            foreach (var searchItem in _searchConditionList)
            {
                RibbonDropDownItem ddItem = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                if (ddItem != null)
                {
                    string toolTipTitle, toolTipMessage;

                    ddItem.Label = RibbonProc.GetRibbonLabelAndTip(searchItem.Name, out toolTipTitle, out toolTipMessage);
                    ddItem.ScreenTip = toolTipTitle;
                    ddItem.SuperTip = toolTipMessage;
                    _searchConditionItemDropDown.Items.Add(ddItem);
                }
            }

            if (_tmNameRange == null)
            {
                _searchConditionItemDropDown.SelectedItemIndex = 0;
            }
            else
            {
                int i = 0;
                string indexText = _tmNameRange.Text;

                // With four items, cell text "3" selects index 3, while "5", "-1" or "abc" fall
                // back to 0.
                if (!string.IsNullOrEmpty(indexText) && int.TryParse(indexText, out i) && i >= 0 && i < _searchConditionItemDropDown.Items.Count)
                    _searchConditionItemDropDown.SelectedItemIndex = i;
                else
                    _searchConditionItemDropDown.SelectedItemIndex = 0;
            }
        }

        private void InitSelectItem()
        {
            foreach (var dd in _searchConditionList)
                dd.Dispose();
            _searchConditionList.Clear();

            // Both built-in entries use the regex above and set the multi-or flag; they differ
            // only in whether parents are shown.
            _searchConditionList.Add(new TMPickupSearchConditionItem(Properties.Resources.TMPICKUPSEARCHCONDITIONITEM_ALL_NONPARENT, _SEARCHCONDITION_NOEMPTY_NON0, false, true, null, null));
            _searchConditionList.Add(new TMPickupSearchConditionItem(Properties.Resources.TMPICKUPSEARCHCONDITIONITEM_ALL_PARENT, _SEARCHCONDITION_NOEMPTY_NON0, true, true, null, null));
        }

        private void CreateSelectItem()
        {
            InitSelectItem();

            if (_tmNameRange == null) return;

            Excel.Range tmRng = _tmNameRange.CurrentRegion;
            if (tmRng == null) return;

            // Needs at least five columns in the region, since columns 2 to 5 hold the condition,
            // name and the two flags.
            if (tmRng.Columns.Count < 5) return;

            // Cells indexes are 1-based from the region's top row, so this points at the row just
            // below the named cell: region at row 3 and named cell at row 4 give 4 - 3 + 2 = 3,
            // which is sheet row 5.
            int startRow = _tmNameRange.Row - tmRng.Row + 2;

            // Any exception stops reading; rows already added stay in the list.
            try
            {
                for (var row = startRow; row <= tmRng.Rows.Count; row++)
                {
                    // An empty cell gives an empty string here, so the row is skipped by the check
                    // below.
                    string searchCondition = Convert.ToString(tmRng.Cells[row, 2].Value);
                    string conditionName = Convert.ToString(tmRng.Cells[row, 3].Value);

                    // A real boolean cell is used as is; otherwise only the text "true", ignoring
                    // case, counts as true, and a number cell counts as false.
                    bool showParent = tmRng.Cells[row, 4].Value is bool ? (bool)tmRng.Cells[row, 4].Value : string.Equals(Convert.ToString(tmRng.Cells[row, 4].Value), "true", StringComparison.OrdinalIgnoreCase);

                    bool multiOrFlag = false;
                    if ((tmRng.Cells[row, 5].Value is bool))
                    {
                        multiOrFlag = (bool)tmRng.Cells[row, 5].Value;
                    }
                    else
                    {
                        string multiOrText = Convert.ToString(tmRng.Cells[row, 5].Value);
                        if (!string.IsNullOrEmpty(multiOrText) && multiOrText.Equals("true", StringComparison.OrdinalIgnoreCase))
                            multiOrFlag = true;
                    }

                    object rowPickup = TMPickupSearchConditionItem.GetValueObject(tmRng.Cells[row, 6]);
                    object columnPickup = TMPickupSearchConditionItem.GetValueObject(tmRng.Cells[row, 7]);

                    // A row is added only with both a condition in column 2 and a name in column
                    // 3.
                    if (!string.IsNullOrEmpty(searchCondition) && !string.IsNullOrEmpty(conditionName))
                        _searchConditionList.Add(new TMPickupSearchConditionItem(conditionName, searchCondition, showParent, multiOrFlag, rowPickup, columnPickup));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
