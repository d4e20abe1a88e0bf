/*
 * Records how the current selection meets a TM (the intersected range plus flags for in-TM, row,
 * column and multi-cell selection) and turns it into ranges to work on. GetSelectionIntersect
 * narrows a given range to the rows or columns of one of three sources: the whole range, the
 * item's appointed range, or the stored intersection. GetSelectEntireTMRange crosses the stored
 * intersection's entire rows or columns with the TM found from its name cell. Both rely on
 * _selectTMRange being set before they are called, except for the TMALL and appointed-range cases.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// TMシートの選択状態（TMとの交差範囲と、TM内・行・列・複数セルの別）
    /// </summary>
    public class TMSelectionState
    {
        /// <summary>選択範囲とTMの交差範囲（交差しなければnull）</summary>
        public Excel.Range _selectTMRange = null;
        /// <summary>選択がTM内</summary>
        public bool _inTM = false;
        /// <summary>選択行がTMと交差</summary>
        public bool _row = false;
        /// <summary>選択列がTMと交差</summary>
        public bool _column = false;
        /// <summary>複数セル選択</summary>
        public bool _multiCell = false;

        /// <summary>
        /// 対象範囲を抽出範囲項目で絞り込む（xlByColumnsなら列、xlByRowsなら行で絞る）
        /// </summary>
        /// <param name="range">対象範囲</param>
        /// <param name="order">絞り込む向き</param>
        /// <param name="item">抽出範囲項目</param>
        /// <returns>絞り込んだ範囲（交差しなければnull）</returns>
        public Excel.Range GetSelectionIntersect(Excel.Range range, Excel.XlSearchOrder order, TMPickupSelectRangeItem item)
        {
            if (range == null)
            {
                return null;
            }
            Excel.Range sel;
            // A null item counts as TMSELECTION, so it falls to the default branch and uses the
            // stored _selectTMRange.
            switch (item == null ? TMPickupSelectRangeItemType.TMSELECTION : item.SelectType)
            {
                case TMPickupSelectRangeItemType.TMALL:
                    // TMALL returns the range unchanged, whatever the order, with no intersection.
                    return range;
                case TMPickupSelectRangeItemType.TMRANGEAPPOINT:
                    sel = item.Range;
                    break;
                default:
                    sel = _selectTMRange;
                    break;
            }
            // Reached when no selection is stored or the appointed item has no range; the caller
            // gets null, the same as no overlap.
            if (sel == null)
            {
                return null;
            }
            // For example, sel C5 with xlByColumns gives column C, and range A1:F10 then narrows
            // to C1:C10; any order other than xlByColumns uses the entire rows.
            Excel.Range entire = (order == Excel.XlSearchOrder.xlByColumns) ? sel.EntireColumn : sel.EntireRow;
            return Globals.ThisAddIn.Application.Intersect(range, entire);
        }

        /// <summary>
        /// 選択範囲の行全体（xlByRows）または列全体（xlByColumns）とTMとの交差範囲
        /// </summary>
        /// <param name="tmName">TM名前セル</param>
        /// <param name="order">向き</param>
        public Excel.Range GetSelectEntireTMRange(Excel.Range tmName, Excel.XlSearchOrder order)
        {
            Excel.Range tm = TMPickupProc.GetTMRange(tmName);
            if (tm == null || _selectTMRange == null)
            {
                return null;
            }
            // For example, a stored intersection of B3:C3 with xlByRows takes row 3, and a TM at
            // A1:F10 gives A3:F3.
            Excel.Range entire = (order == Excel.XlSearchOrder.xlByRows) ? _selectTMRange.EntireRow : _selectTMRange.EntireColumn;
            return Globals.ThisAddIn.Application.Intersect(entire, tm);
        }
    }
}
