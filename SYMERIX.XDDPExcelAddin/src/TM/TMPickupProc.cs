/*
 * Shows and hides whole rows or columns of an Excel sheet so that only picked lines stay visible,
 * and finds related cells through the sheet's outline grouping levels. The search order picks the
 * axis: with xlByRows the hide-and-reveal methods work on columns of the range, otherwise on rows,
 * while ShowRange and ShowTM unhide rows for xlByRows. TMBlankHidden keeps lines holding a
 * non-blank cell, and TMHidden keeps lines that match a TMPickupSearchConditionItem, first
 * narrowed by the outline dictionary from GetOutlinePickupDictonary; both hide every line of the
 * range before revealing the picked ones and, on request, their outline parents. The TM area comes
 * from GetTMRange, and the outline helpers walk left, up or right from a key cell, comparing
 * EntireColumn or EntireRow OutlineLevel values. Methods that change visibility switch calculation
 * to manual and turn off screen updating, always or when bScreenProc is true, and restore both in
 * a finally block.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using System.Collections.Generic;
using SYMERIX.XDDPExcelAddin.Outline;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// All members are static; OutlineTreeNode.SearchOrder and OutlineDirection are static settings
    /// shared by every caller, so each method here sets them right before it builds or queries
    /// outline nodes.
    /// </summary>
    public class TMPickupProc
    {
        /// <summary>
        /// Hides every line of the range (columns for xlByRows, rows otherwise), then reveals only
        /// the lines holding at least one non-blank cell, plus, when includeShowParent is true, the
        /// outline parent lines of each such cell. bScreenProc false lets a caller that already
        /// froze calculation and screen updating call this without the state being changed and
        /// restored twice.
        /// </summary>
        public static void TMBlankHidden(Excel.Range range,
            Excel.XlSearchOrder searchOrder, bool includeShowParent, bool bScreenProc)
        {
            // The default value is never written back: the finally block restores Calculation only
            // when bScreenProc is true, and then orgCalc holds the value read from the
            // application.
            Excel.XlCalculation orgCalc = Excel.XlCalculation.xlCalculationAutomatic;
            Excel.Range pickupRange = null;

            if (bScreenProc)
            {
                orgCalc = Globals.ThisAddIn.Application.Calculation;
                Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationManual;
                Globals.ThisAddIn.Application.ScreenUpdating = false;
            }

            try
            {

                // Unhides every line of the range before searching, so lines hidden by an earlier
                // pass do not carry over into this result.
                if (searchOrder == Excel.XlSearchOrder.xlByRows)
                    range.EntireColumn.Hidden = false;
                else
                    range.EntireRow.Hidden = false;

                // Find is used only for multi-cell ranges; a single cell is checked directly
                // through its Text.
                if (range.Cells.Count > 1)
                {

                    Excel.Range mcell = null;
                    Excel.Range fcell = null;

                    // The "*" pattern with xlWhole on values matches any cell with a non-empty
                    // value; searchOrder also decides whether Find moves across rows or down
                    // columns.
                    mcell = range.Find("*", Type.Missing,
                        Excel.XlFindLookIn.xlValues, Excel.XlLookAt.xlWhole, searchOrder,
                        Excel.XlSearchDirection.xlNext, false, Type.Missing, Type.Missing);

                    // FindNext wraps around to the start of the range, so the loop would never end
                    // on its own; it stops when the search comes back to the first match.
                    while (mcell != null)
                    {
                        if (fcell == null)
                        {
                            fcell = mcell;
                            pickupRange = mcell;
                        }
                        else
                        {
                            // Matches are compared by A1 address, e.g. first match "$C$4", later
                            // "$E$4", then "$C$4" again ends the loop, leaving C4 and E4 in
                            // pickupRange.
                            if (mcell.get_Address(Excel.XlReferenceStyle.xlA1) == fcell.get_Address(Excel.XlReferenceStyle.xlA1))
                                break;

                            // Union collects the matched cells into one multi-area range, so a
                            // single Hidden assignment later reveals all of their lines.
                            pickupRange = Globals.ThisAddIn.Application.Union(pickupRange, mcell,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }

                        // A failing FindNext ends the search with whatever was collected so far
                        // instead of letting the exception leave the method.
                        try
                        {
                            mcell = range.FindNext(mcell);
                        }
                        catch
                        {
                            break;
                        }

                    }
                    fcell = null;
                    mcell = null;
                }
                else
                {
                    // Text is the displayed string of the one cell; an empty string leaves
                    // pickupRange null, so the line stays hidden below.
                    if (!String.IsNullOrEmpty(range.Text))
                        pickupRange = range;
                }
                // Hiding all lines must come after the search and before the reveal; reversing the
                // two steps would leave every line hidden.
                if (searchOrder == Excel.XlSearchOrder.xlByRows)
                    range.EntireColumn.Hidden = true;
                else
                    range.EntireRow.Hidden = true;

                if (pickupRange != null)
                {

                    if (searchOrder == Excel.XlSearchOrder.xlByRows)
                        pickupRange.EntireColumn.Hidden = false;
                    else
                        pickupRange.EntireRow.Hidden = false;

                    // Parents are revealed only when a non-blank cell was found; with no match the
                    // whole range simply stays hidden.
                    if (includeShowParent)
                    {

                        // Each cell is passed on its own because GetParentOutlineRange looks only
                        // at the first cell of what it receives; passing the whole union would
                        // find the parents of its first cell only.
                        foreach (Excel.Range pr in pickupRange)
                        {

                            Excel.Range parentRange = GetAllParentOutlineRange(pr, searchOrder);

                            if (parentRange != null)
                            {

                                if (searchOrder == Excel.XlSearchOrder.xlByRows)
                                    parentRange.EntireColumn.Hidden = false;
                                else
                                    parentRange.EntireRow.Hidden = false;
                            }
                        }
                        // The return still runs the finally block, so calculation and screen
                        // updating are restored on every exit path.
                        return;
                    }

                }
                return;

            }
            finally
            {
                pickupRange = null;
                if (bScreenProc)
                {
                    Globals.ThisAddIn.Application.ScreenUpdating = true;
                    Globals.ThisAddIn.Application.Calculation = orgCalc;
                }
            }
        }

        /// <summary>
        /// Hides every line of the range and reveals only the 1-based offsets for which
        /// TMPickupRangeValues.CheckPickupHit reports a match, together with extra offsets that the
        /// outline dictionary asks to show next to a hit. When ShowParent is set, outline parent
        /// lines of each revealed offset are revealed as well through OutlineTreeNode.
        /// </summary>
        public static void TMHidden(Excel.Range range,
            Excel.XlSearchOrder searchOrder, TMPickupSearchConditionItem searchConditionItem, bool bScreenProc)
        {
            Excel.XlCalculation orgCalc = Excel.XlCalculation.xlCalculationAutomatic;
            Excel.Range pickupRange = null;

            // Both flags are read once from the condition item; MultiOrFlag is passed to each
            // CheckPickupHit call and ShowParent decides whether the parent pass runs.
            bool bMultiOrFlag = searchConditionItem.MultiOrFlag;
            bool bShowParent = searchConditionItem.ShowParent;

            if (bScreenProc)
            {
                orgCalc = Globals.ThisAddIn.Application.Calculation;
                Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationManual;
                Globals.ThisAddIn.Application.ScreenUpdating = false;
            }

            try
            {

                // Hits are gathered in the list while no outline show list applies; once one does,
                // the dictionary below takes over and its keys serve as a duplicate-free set of
                // offsets.
                List<Int32> pickupOffsetList = new List<int>();
                Dictionary<Int32, Int32> pickupOffsetShowList = null;
                // pickupShowOffset stays 0 and is stored only as the dictionary value; only the
                // dictionary keys are read later.
                Int32 pickupShowOffset = 0;

                // A null dictionary means no outline narrowing, so every offset is tested; a
                // non-null one limits testing to its keys.
                Dictionary<Int32, List<Int32>> outlinePickupShowDic = GetOutlinePickupDictonary(range, searchOrder, searchConditionItem);

                // The using block disposes rangeValues once all hits are collected, before any
                // visibility change is made.
                using (TMPickupRangeValues rangeValues = new TMPickupRangeValues())
                {

                    rangeValues.SetRange(range);

                    // Offsets run from 1 up to one less than the count GetPickupProcCount returns,
                    // matching the 1-based indexing of range.Columns and range.Rows used later.
                    int length = rangeValues.GetPickupProcCount(searchOrder);

                    for (int i = 1; i < length; i++)
                    {

                        List<Int32> outlinePickupShowList = null;

                        if (outlinePickupShowDic != null)
                        {
                            // Offsets absent from the outline dictionary are not tested at all, so
                            // their lines end up hidden.
                            if (!outlinePickupShowDic.ContainsKey(i))
                                continue;

                            outlinePickupShowList = outlinePickupShowDic[i];
                        }

                        if (rangeValues.CheckPickupHit(i, searchOrder, searchConditionItem, bMultiOrFlag))
                        {

                            // On the first hit that carries a show list, the hits gathered so far
                            // move into the dictionary so they survive alongside the extra offsets
                            // that follow.
                            if (pickupOffsetShowList == null && outlinePickupShowList != null)
                            {
                                pickupOffsetShowList = new Dictionary<int, int>();

                                foreach (Int32 target in pickupOffsetList)
                                {
                                    pickupOffsetShowList.Add(target, pickupShowOffset);
                                }
                                pickupOffsetList.Clear();
                            }

                            if (pickupOffsetShowList == null)
                                pickupOffsetList.Add(i);
                            else
                            {
                                // The same offset can arrive both as a hit and as an extra offset
                                // of an earlier hit; the ArgumentException on a duplicate key is
                                // swallowed so it is kept once.
                                try
                                {
                                    pickupOffsetShowList.Add(i, pickupShowOffset);
                                }
                                catch (System.ArgumentException) { }

                                if (outlinePickupShowList != null)
                                {
                                    foreach (Int32 val in outlinePickupShowList)
                                    {
                                        // Show offsets are relative to the hit: for i = 7 and val
                                        // = 1 the line at offset 8 is revealed too; results of 0
                                        // or below lie before the range and are skipped.
                                        Int32 refOffset = i + val;
                                        if (refOffset > 0)
                                        {
                                            try
                                            {
                                                pickupOffsetShowList.Add(refOffset, pickupShowOffset);
                                            }
                                            catch (System.ArgumentException) { }
                                        }
                                    }
                                }
                            }

                        }
                    }


                }

                // The outline dictionary is not needed after the scan and is cleared to drop its
                // lists.
                if (outlinePickupShowDic != null)
                {
                    outlinePickupShowDic.Clear();
                    outlinePickupShowDic = null;
                }


                if (pickupOffsetShowList != null)
                {

                    // Dictionary keys have no guaranteed order, so they are sorted ascending; the
                    // plain list path is already ascending because i only increases.
                    pickupOffsetList = new List<int>(pickupOffsetShowList.Keys);
                    pickupOffsetShowList.Clear();
                    pickupOffsetShowList = null;
                    pickupOffsetList.Sort();
                }

                if (pickupOffsetList.Count > 0)
                {

                    foreach (int offset in pickupOffsetList)
                    {

                        Excel.Range offsetRange;

                        // offset is relative to the range, e.g. Columns[3] of a range starting in
                        // column D is column F.
                        if (searchOrder == Excel.XlSearchOrder.xlByRows)
                            offsetRange = range.Columns[offset];
                        else
                            offsetRange = range.Rows[offset];

                        // All picked lines are gathered into one union so that a single Hidden
                        // assignment reveals them.
                        if (pickupRange == null)
                        {
                            pickupRange = offsetRange;
                        }
                        else
                        {
                            pickupRange = Globals.ThisAddIn.Application.Union(pickupRange, offsetRange,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                        }
                    }

                }

                // Every line is hidden before the picked ones are revealed; with no hits the whole
                // range stays hidden.
                if (searchOrder == Excel.XlSearchOrder.xlByRows)
                    range.EntireColumn.Hidden = true;
                else
                    range.EntireRow.Hidden = true;


                if (pickupRange != null)
                {
                    if (searchOrder == Excel.XlSearchOrder.xlByRows)
                        pickupRange.EntireColumn.Hidden = false;
                    else
                        pickupRange.EntireRow.Hidden = false;

                    // Parents are looked up only for offsets that were revealed, and only after
                    // the reveal above.
                    if (bShowParent)
                    {

                        // pickModeTarget is fixed at 1, so the list is always reversed and offsets
                        // are walked from last to first.
                        Int32 pickModeTarget = 1;

                        // These static settings are shared with other OutlineTreeNode users and
                        // must be set before CreateOutlineTreeNode is called.
                        OutlineTreeNode.SearchOrder = searchOrder;
                        OutlineTreeNode.OutlineDirection = pickModeTarget;

                        if (pickModeTarget > 0)
                            pickupOffsetList.Reverse();

                        int baseIndex;

                        // baseIndex turns a 1-based range offset into a sheet column or row
                        // number: a range starting in column D gives baseIndex 3, so offset 3
                        // becomes column 6 (F).
                        if (searchOrder == Excel.XlSearchOrder.xlByRows)
                            baseIndex = range.Column - 1;
                        else
                            baseIndex = range.Row - 1;

                        int targetIndex;
                        Excel.Range parentRange = null;

                        OutlineTreeNode otn = null;
                        foreach (int offset in pickupOffsetList)
                        {
                            targetIndex = offset + baseIndex;

                            // A node is reused while the next target still lies inside its
                            // outline, which IsRangeOutline checks; otherwise it is disposed and
                            // rebuilt for the new offset. Offsets with no node are skipped.
                            if (otn == null)
                            {
                                otn = OutlineTreeNode.CreateOutlineTreeNode(range, offset);

                                if (otn == null)
                                    continue;
                            }
                            else if (!otn.IsRangeOutline(targetIndex))
                            {
                                otn.Dispose();
                                otn = null;

                                otn = OutlineTreeNode.CreateOutlineTreeNode(range, offset);

                                if (otn == null)
                                    continue;

                            }

                            // Parent lines are added into parentRange by reference, so the union
                            // grows across all offsets and all nodes.
                            otn.UnionParentOutlineRange(targetIndex, ref parentRange);
                        }

                        // The last node built in the loop is disposed here, since the loop only
                        // disposes a node when it replaces it.
                        if (otn != null)
                        {
                            otn.Dispose();
                            otn = null;
                        }

                        if (parentRange != null)
                        {

                            if (searchOrder == Excel.XlSearchOrder.xlByRows)
                                parentRange.EntireColumn.Hidden = false;
                            else
                                parentRange.EntireRow.Hidden = false;

                        }

                    }

                }

            }
            finally
            {
                pickupRange = null;
                if (bScreenProc)
                {
                    Globals.ThisAddIn.Application.ScreenUpdating = true;
                    Globals.ThisAddIn.Application.Calculation = orgCalc;
                }
            }
        }

        /// <summary>
        /// Builds a map from 1-based offsets in the range to lists of relative offsets that
        /// TMHidden should reveal next to a hit on that offset, driven by the outline levels of the
        /// lines and the OutlineDic of the condition item. It returns null when the search axis has
        /// no outline condition or when no entry was produced.
        /// </summary>
        public static Dictionary<int, List<int>> GetOutlinePickupDictonary(Excel.Range range,
            Excel.XlSearchOrder searchOrder, TMPickupSearchConditionItem searchConditionItem)
        {
            // The direction decides whether the walk starts at the first or the last cell of the
            // range and which way GetNextCell moves.
            int outlineDirection = OLPickupProc.GetOutlineDirection(searchOrder);
            int baseRC = 0;
            int max_rcCount = 0;
            Excel.Range cell = null;
            TMPickupSearchOutline outlinePickup = null;

            // xlByRows uses the column condition and counts columns of the range; other orders use
            // the row condition and count rows.
            if (searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                if (searchConditionItem.ColumnPickupOutline == null)
                {
                    return null;
                }
                outlinePickup = searchConditionItem.ColumnPickupOutline;
                baseRC = range.Column;
                max_rcCount = range.Columns.Count;
            }
            else
            {
                if (searchConditionItem.RowPickupOutline == null)
                {
                    return null;
                }
                outlinePickup = searchConditionItem.RowPickupOutline;
                baseRC = range.Row;
                max_rcCount = range.Rows.Count;
            }

            OutlineTreeNode.SearchOrder = searchOrder;
            OutlineTreeNode.OutlineDirection = outlineDirection;

            // A negative direction starts at the last cell so the walk still visits every line
            // once, moving backwards.
            if (outlineDirection >= 0)
                cell = range.Cells[1];
            else
                cell = range.Cells[range.Cells.Count];

            int outlevel, outlevelnext;

            // outlevelnext is read one step ahead, so each pass knows both the level of the
            // current line and that of the line after it.
            outlevelnext = outlevel = OutlineTreeNode.GetOutlineLevel(cell);

            TMPickupSerarchOutineCondition searchoutlevel = null;

            Dictionary<Int32, List<Int32>> outlinePickupDic = new Dictionary<Int32, List<Int32>>();

            // Exactly max_rcCount steps are taken, one per row or column of the range.
            for (int i = 0; i < max_rcCount; i++)
            {
                int baseoffset;

                // baseoffset is the 1-based position of the current cell in the range, e.g. range
                // starting in column D and cell in column F gives 6 - 4 + 1 = 3.
                if (searchOrder == Excel.XlSearchOrder.xlByRows)
                    baseoffset = cell.Column - baseRC + 1;
                else
                    baseoffset = cell.Row - baseRC + 1;

                outlevel = outlevelnext;
                int outline = outlevel;
                // A positive key in OutlineDic is an outline level; a line at a listed level
                // becomes a candidate offset carrying that level's show list, which may be null.
                if (outlinePickup.OutlineDic.TryGetValue(outline, out searchoutlevel))
                {
                    List<Int32> outlinePickupList = null;
                    if (searchoutlevel != null)
                        outlinePickupList = searchoutlevel._showOffsetList;

                    // When the offset is already present, a non-null list is attached to it or
                    // appended to the existing one, so both sources of show offsets are kept.
                    try
                    {
                        outlinePickupDic.Add(baseoffset, outlinePickupList);
                    }
                    catch (System.ArgumentException)
                    {
                        if (outlinePickupList != null)
                        {
                            if (outlinePickupDic[baseoffset] == null)
                                outlinePickupDic[baseoffset] = outlinePickupList;
                            else
                                outlinePickupDic[baseoffset].AddRange(outlinePickupList);
                        }
                    }

                }
                // The cell moves one line on, and its level is compared with the current one
                // below.
                cell = OutlineTreeNode.GetNextCell(cell, outlineDirection);

                outlevelnext = OutlineTreeNode.GetOutlineLevel(cell);

                // A deeper next line makes the current line the head of a group; such heads are
                // looked up under the negated level, e.g. a level-2 head under key -2.
                if (outlevel < outlevelnext)
                {
                    outline = outlevel * -1;
                    if (outlinePickup.OutlineDic.TryGetValue(outline, out searchoutlevel))
                    {
                        // Without target offsets the head itself becomes the candidate, handled
                        // the same way as a positive-level entry.
                        if (searchoutlevel == null || searchoutlevel._targetOffsetList == null)
                        {
                            List<Int32> outlinePickupList = null;
                            if (searchoutlevel != null)
                                outlinePickupList = searchoutlevel._showOffsetList;
                            try
                            {
                                outlinePickupDic.Add(baseoffset, outlinePickupList);
                            }
                            catch (System.ArgumentException)
                            {
                                if (outlinePickupList != null)
                                {
                                    if (outlinePickupDic[baseoffset] == null)
                                        outlinePickupDic[baseoffset] = outlinePickupList;
                                    else
                                        outlinePickupDic[baseoffset].AddRange(outlinePickupList);
                                }
                            }
                        }
                        else
                        {
                            // With target offsets the candidates are the lines at baseoffset +
                            // target, and the show list is rebased onto the last target. E.g.
                            // baseoffset 5, targets [1, 2] and show [3] add keys 6 and 7, and key
                            // 7 gets 3 - 2 = 1, so a hit on 7 reveals 8, which is 5 + 3.
                            int refOffset = 0;
                            int baserefOffset = 0;
                            foreach (int offset in searchoutlevel._targetOffsetList)
                            {
                                try
                                {
                                    baserefOffset = offset;
                                    refOffset = baseoffset + offset;
                                    outlinePickupDic.Add(refOffset, null);
                                }
                                catch (System.ArgumentException) { }
                            }

                            // refOffset and baserefOffset hold the last target processed; the
                            // indexer is safe because that key was added either now or earlier.
                            if (searchoutlevel._showOffsetList != null && refOffset > 0)
                            {
                                if (outlinePickupDic[refOffset] == null)
                                    outlinePickupDic[refOffset] = new List<int>();

                                List<Int32> listTarget = outlinePickupDic[refOffset];
                                foreach (int offset in searchoutlevel._showOffsetList)
                                {
                                    listTarget.Add(offset - baserefOffset);
                                }

                            }
                        }
                    }
                }

            }

            // An empty map is returned as null, which TMHidden treats the same as having no
            // outline condition.
            if (outlinePickupDic.Count == 0)
                return null;

            return outlinePickupDic;
        }

        /// <summary>
        /// Unhides entire rows of the range for xlByRows and entire columns otherwise, with
        /// calculation and screen updating suspended for the change and restored in the finally
        /// block.
        /// </summary>
        public static void ShowRange(Excel.Range range, Excel.XlSearchOrder showOrder)
        {
            Excel.XlCalculation orgCalc = Globals.ThisAddIn.Application.Calculation;

            Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationManual;
            Globals.ThisAddIn.Application.ScreenUpdating = false;

            try
            {
                if (showOrder == Excel.XlSearchOrder.xlByRows)
                    range.EntireRow.Hidden = false;
                else
                    range.EntireColumn.Hidden = false;
            }
            finally
            {
                Globals.ThisAddIn.Application.ScreenUpdating = true;
                Globals.ThisAddIn.Application.Calculation = orgCalc;
            }
        }

        /// <summary>
        /// Unhides rows or columns of the whole TM area found by GetTMRange from the name cell,
        /// using the same axis rule as ShowRange.
        /// </summary>
        public static void ShowTM(Excel.Range tmNameRange, Excel.XlSearchOrder showOrder)
        {
            Excel.XlCalculation orgCalc = Globals.ThisAddIn.Application.Calculation;

            Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationManual;
            Globals.ThisAddIn.Application.ScreenUpdating = false;

            Excel.Range tmRange = null;

            try
            {
                tmRange = GetTMRange(tmNameRange);

                if (showOrder == Excel.XlSearchOrder.xlByRows)
                    tmRange.EntireRow.Hidden = false;
                else
                    tmRange.EntireColumn.Hidden = false;
            }
            finally
            {
                tmRange = null;
                Globals.ThisAddIn.Application.ScreenUpdating = true;
                Globals.ThisAddIn.Application.Calculation = orgCalc;
            }
        }

        /// <summary>
        /// Hides every column of the range, then reveals the columns whose outline level is at most
        /// outline, measured on the row below the range's first row. When allowShow is false those
        /// columns go through TMBlankHidden instead, so only the ones with a non-blank cell in that
        /// row become visible.
        /// </summary>
        public static void ShowRangeOutlineGroupColumn(Int32 outline, Boolean allowShow, Excel.Range range)
        {
            Excel.XlCalculation orgCalc = Globals.ThisAddIn.Application.Calculation;

            Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationManual;
            Globals.ThisAddIn.Application.ScreenUpdating = false;
            Excel.Range outlineRange = null;

            try
            {

                range.EntireColumn.Hidden = true;
                outlineRange = GetOutlineRange(outline, range);
                if (outlineRange != null)
                {
                    // TMBlankHidden is called with bScreenProc false because this method already
                    // suspended calculation and screen updating.
                    if (allowShow)
                        outlineRange.EntireColumn.Hidden = false;
                    else
                        TMBlankHidden(outlineRange, Excel.XlSearchOrder.xlByRows, false, false);
                }
            }
            finally
            {
                outlineRange = null;
                Globals.ThisAddIn.Application.ScreenUpdating = true;
                Globals.ThisAddIn.Application.Calculation = orgCalc;
            }
        }
        /// <summary>
        /// Works like ShowRangeOutlineGroupColumn, but on the whole TM area located from the name
        /// cell.
        /// </summary>
        public static void ShowAllOutlineGroupColumn(Int32 outline, Boolean allowShow, Excel.Range tmNameRange)
        {
            Excel.XlCalculation orgCalc = Globals.ThisAddIn.Application.Calculation;

            Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationManual;
            Globals.ThisAddIn.Application.ScreenUpdating = false;
            Excel.Range outlineRange = null;

            try
            {
                Excel.Range tmRange = GetTMRange(tmNameRange);

                // All TM columns are hidden first so that only the chosen outline levels end up
                // visible.
                tmRange.EntireColumn.Hidden = true;
                outlineRange = GetTMOutlineRange(outline, tmNameRange);
                if (outlineRange != null)
                {
                    if (allowShow)
                        outlineRange.EntireColumn.Hidden = false;
                    else
                        TMBlankHidden(outlineRange, Excel.XlSearchOrder.xlByRows, false, false);
                }
            }
            finally
            {
                outlineRange = null;
                Globals.ThisAddIn.Application.ScreenUpdating = true;
                Globals.ThisAddIn.Application.Calculation = orgCalc;
            }
        }

        /// <summary>
        /// Finds the TM area: a TMRANGE name on the active sheet is used when it resolves to a
        /// range, otherwise the area is derived from the current region around the name cell.
        /// </summary>
        public static Excel.Range GetTMRange(Excel.Range tmNameRange)
        {
            Excel.Range lookupRange = null;

            // Any value from the name lookup that is not a Range falls through to the
            // current-region calculation below.
            if (TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.TMRANGE, out lookupRange))
            {
                Object keyref = TMPickupSearchConditionItem.GetValueObject(lookupRange);
                if (keyref is Excel.Range)
                {
                    lookupRange = (Excel.Range)keyref;
                    return lookupRange;
                }
            }

            // CurrentRegion is the block of filled cells around the name cell; only its last cell
            // is used, as the bottom-right corner.
            lookupRange = tmNameRange.CurrentRegion;

            int lastIndex = lookupRange.Cells.Count;
            int trightOffset = lookupRange.Cells[lastIndex].Column;
            int tbottomOffset = lookupRange.Cells[lastIndex].Row;

            int tmcolOffset = tmNameRange.Cells[1].Column;
            int tmrowOffset = tmNameRange.Cells[1].Row;

            lookupRange = null;
            // The area starts one column right of the name cell and stretches to the region's
            // bottom-right corner: name cell B3 with region ending at H20 gives 20 - 3 + 1 = 18
            // rows and 8 - 2 = 6 columns, i.e. C3:H20.
            return tmNameRange.Offset[0, 1].Resize[(tbottomOffset - tmrowOffset) + 1, trightOffset - tmcolOffset];
        }

        /// <summary>
        /// Returns the calculation line of the TM area: for xlByRows the row just below the name
        /// cell within the TM area, otherwise a part of the name cell's own column.
        /// </summary>
        public static Excel.Range GetTMCalcRange(Excel.Range tmNameRange, Excel.XlSearchOrder searchOrder)
        {

            Excel.Range tmRange = GetTMRange(tmNameRange);
            Excel.Range firstRange = tmNameRange.Offset[1, 0];

            try
            {

                // With TM area C3:H20 and name cell B3, firstRange is B4 and the result is C4:H4.
                if (searchOrder == Excel.XlSearchOrder.xlByRows)
                    return Globals.ThisAddIn.Application.Intersect(tmRange, firstRange.EntireRow,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // The TM area is shifted two rows down and one column left so that it covers the
                // name column: C3:H20 becomes B5:G22, and intersecting with column B gives B5:B22.
                return Globals.ThisAddIn.Application.Intersect(tmRange.Offset[2, -1], firstRange.EntireColumn,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            finally
            {
                tmRange = null;
                firstRange = null;
            }
        }

        /// <summary>
        /// Collects, on one key row, the cells of the columns at the same outline level as the
        /// selection's first column that belong to the same group, bounded by the TM area. It
        /// returns null when that column lies outside the TM columns.
        /// </summary>
        public static Excel.Range GetSameColumOutlineRange(Excel.Range selRange, Excel.Range tmNameRange, GET_TMROW_TYPE type)
        {
            Excel.Range tmRange = GetTMRange(tmNameRange);
            int ruleLeft = tmNameRange.Cells[1].Column + 1;

            int ruleRight = tmRange.Cells[tmRange.Cells.Count].Column;

            int keyLeft = selRange.Cells[1].Column;

            int keyRow;

            // The key row is the selection's own row, the name row, or, for any other type, the
            // row below the name cell.
            switch (type)
            {
                case GET_TMROW_TYPE.TM_INPUTRANGE:
                    keyRow = selRange.Cells[1].Row;
                    break;
                case GET_TMROW_TYPE.TM_NAMERANGE:
                    keyRow = tmNameRange.Cells[1].Row;
                    break;
                default:
                    keyRow = tmNameRange.Cells[1].Row + 1;
                    break;
            }

            // ruleLeft is the first TM column right of the name cell and ruleRight the last TM
            // column; a key column outside them gives null.
            if (ruleLeft > keyLeft || ruleRight < keyLeft)
            {
                return null;
            }

            Excel.Range findRange = null;
            Excel.Worksheet searchSheet = selRange.Worksheet;

            // The start cell is always part of the result, even when no other column shares its
            // level.
            Excel.Range checkRange = searchSheet.Cells[keyRow, keyLeft];
            int startLevel = (int)checkRange.EntireColumn.OutlineLevel;

            int r;
            // Walking left, columns at the same level are added, deeper ones are passed over, and
            // the first shallower column marks the group's edge and stops the walk. E.g. levels
            // C..H = 1,2,2,3,2,1 with the selection in E give D, E and G.
            for (r = keyLeft - 1; r >= ruleLeft; r--)
            {

                findRange = searchSheet.Cells[keyRow, r];

                int checkLevel = (int)findRange.EntireColumn.OutlineLevel;

                if (checkLevel == startLevel)
                    checkRange = Globals.ThisAddIn.Application.Union(checkRange, findRange,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                else if (checkLevel < startLevel)
                {
                    findRange = null;
                    break;
                }
                findRange = null;
            }

            // The walk to the right follows the same rule up to ruleRight.
            for (r = keyLeft + 1; r <= ruleRight; r++)
            {

                findRange = searchSheet.Cells[keyRow, r];

                int checkLevel = (int)findRange.EntireColumn.OutlineLevel;

                if (checkLevel == startLevel)
                    checkRange = Globals.ThisAddIn.Application.Union(checkRange, findRange,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                else if (checkLevel < startLevel)
                {
                    findRange = null;
                    break;
                }
                findRange = null;
            }
            return checkRange;
        }

        /// <summary>
        /// Returns the cells in the row below the range's first row whose columns have an outline
        /// level of at most outline, across all columns of the range; null when none qualify. E.g.
        /// outline 2 keeps levels 1 and 2.
        /// </summary>
        public static Excel.Range GetOutlineRange(Int32 outline, Excel.Range range)
        {

            Int32 left = range.Cells[1].Column;
            // The row below the first row is used because the level is read from EntireColumn, so
            // any row of the column gives the same value.
            Int32 top = range.Cells[1].Row + 1;

            Excel.Range findRange = null;
            Excel.Worksheet searchSheet = range.Worksheet;
            Excel.Range outlineRange = null;

            Int32 max_rCount = range.Columns.Count;

            for (int i = 0; i < max_rCount; i++)
            {

                findRange = searchSheet.Cells[top, i + left];
                // The comparison includes equality, so columns at exactly the requested level are
                // kept.
                if ((int)findRange.EntireColumn.OutlineLevel <= outline)
                {
                    if (outlineRange == null)
                        outlineRange = findRange;
                    else
                        outlineRange = Globals.ThisAddIn.Application.Union(outlineRange, findRange,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                }
                findRange = null;
            }

            return outlineRange;
        }

        /// <summary>
        /// Same selection as GetOutlineRange, but over the TM area found from the name cell,
        /// starting one column right of the name cell and spanning the TM area's column count.
        /// </summary>
        public static Excel.Range GetTMOutlineRange(Int32 outline, Excel.Range tmNameRange)
        {

            Excel.Range tmRange = GetTMRange(tmNameRange);

            Int32 left = tmNameRange.Cells[1].Column + 1;
            Int32 top = tmNameRange.Cells[1].Row + 1;

            Excel.Range findRange = null;
            Excel.Worksheet searchSheet = tmRange.Worksheet;
            Excel.Range outlineRange = null;

            Int32 max_rCount = tmRange.Columns.Count;

            for (int i = 0; i < max_rCount; i++)
            {
                findRange = searchSheet.Cells[top, i + left];
                if ((int)findRange.EntireColumn.OutlineLevel <= outline)
                {
                    if (outlineRange == null)
                        outlineRange = findRange;
                    else
                        outlineRange = Globals.ThisAddIn.Application.Union(outlineRange, findRange,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                }
                findRange = null;
            }

            return outlineRange;
        }

        /// <summary>
        /// Returns the union of all outline ancestors of the first cell of selRange, climbing one
        /// level at a time; null when the cell has no parent.
        /// </summary>
        public static Excel.Range GetAllParentOutlineRange(Excel.Range selRange, Excel.XlSearchOrder searchOrder)
        {
            if (selRange.Count == 0)
                return null;

            Excel.Range parentRange = GetParentOutlineRange(selRange, searchOrder);

            if (parentRange == null)
                return null;

            Excel.Range mergeRange = parentRange;

            // Each parent found has a lower level than the line it came from and
            // GetParentOutlineRange gives null at level 1 or below, so the loop always ends.
            while (true)
            {
                parentRange = GetParentOutlineRange(parentRange, searchOrder);

                if (parentRange == null)
                    break;



                mergeRange = Globals.ThisAddIn.Application.Union(parentRange, mergeRange,
                                 Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                 Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                 Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                 Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                 Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                 Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                 Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            }

            return mergeRange;
        }

        /// <summary>
        /// Finds the nearest line to the left (xlByRows) or above (other orders) of the first cell
        /// whose outline level is lower than that cell's level, returning a single cell on the same
        /// row or column.
        /// </summary>
        public static Excel.Range GetParentOutlineRange(Excel.Range selRange, Excel.XlSearchOrder searchOrder)
        {

            if (selRange.Count == 0)
                return null;

            // Only the first cell is looked at; the rest of selRange plays no part.
            Excel.Range findRange = selRange.Cells[1];
            Int32 parentLevel;

            if (searchOrder == Excel.XlSearchOrder.xlByRows)
                parentLevel = (int)findRange.EntireColumn.OutlineLevel;
            else
                parentLevel = (int)findRange.EntireRow.OutlineLevel;

            // Level 1 is the sheet's base level, so such a line has no parent.
            if (parentLevel <= 1)
                return null;

            Excel.Range parentRange = null;

            if (searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                // The Column > 1 check comes before each Offset, so the walk never moves past
                // column 1; reaching it without a lower level gives null.
                while (findRange.Column > 1)
                {
                    findRange = findRange.Offset[Type.Missing, -1];
                    if ((int)findRange.EntireColumn.OutlineLevel < parentLevel)
                    {
                        parentRange = findRange;
                        findRange = null;
                        break;
                    }
                }
            }
            else
            {
                while (findRange.Row > 1)
                {
                    findRange = findRange.Offset[-1, Type.Missing];
                    if ((int)findRange.EntireRow.OutlineLevel < parentLevel)
                    {
                        parentRange = findRange;
                        findRange = null;
                        break;
                    }
                }
            }

            return parentRange;
        }

        /// <summary>
        /// Column-only variant of GetParentOutlineRange: walks left along the selection's first row
        /// to the nearest column with a lower outline level than the selection's columns.
        /// </summary>
        public static Excel.Range GetParentColumnOutlineRange(Excel.Range selRange)
        {
            Excel.Range parentRange = null;

            Int32 key_c = selRange.Cells[1].Column;

            Int32 key_r = selRange.Cells[1].Row;

            Excel.Worksheet searchSheet = selRange.Worksheet;

            Excel.Range findRange = null;

            // The level is read from the entire columns of selRange; levels of 1 or below mean
            // there is no parent and null is returned.
            Int32 outlineC = (int)selRange.EntireColumn.OutlineLevel;

            if (outlineC <= 1)
                return null;

            // The walk stops at column 1; if no shallower column is found, parentRange stays null.
            for (int r = key_c - 1; r >= 1; r--)
            {

                findRange = searchSheet.Cells[key_r, r];

                if ((int)findRange.EntireColumn.OutlineLevel < outlineC)
                {
                    parentRange = findRange;
                    findRange = null;
                    break;
                }
                findRange = null;
            }

            return parentRange;
        }


        /// <summary>
        /// Splits the columns right after the selection's first column that are deeper than it:
        /// direct children (exactly one level deeper) go to expand1Range, deeper descendants to
        /// expand1AfterRange. Both stay null when the key column is outside the TM columns or the
        /// next column is not deeper.
        /// </summary>
        public static void GetExpand1Range(Excel.Range selRange, Excel.Range tmNameRange,
             out Excel.Range expand1Range, out Excel.Range expand1AfterRange)
        {
            expand1Range = null;
            expand1AfterRange = null;

            Excel.Range tmRange = GetTMRange(tmNameRange);
            int ruleLeft = tmNameRange.Cells[1].Column + 1;

            int ruleRight = tmRange.Cells[tmRange.Cells.Count].Column;

            int keyLeft = selRange.Cells[1].Column;

            int keyRow = tmNameRange.Cells[1].Row + 1;

            if (ruleLeft > keyLeft || ruleRight < keyLeft)
            {
                return;
            }

            Excel.Range findRange = null;
            Excel.Worksheet searchSheet = selRange.Worksheet;

            // Levels are read on the row below the name cell; the start level belongs to the
            // selection's first column.
            Excel.Range checkRange = searchSheet.Cells[keyRow, keyLeft];
            int startLevel = (int)checkRange.EntireColumn.OutlineLevel;
            checkRange = null;

            // Scanning starts at the next column; the first column not deeper than the start level
            // ends the group and the scan.
            int findRight = keyLeft + 1;

            findRange = searchSheet.Cells[keyRow, findRight];
            int checkLevel = (int)findRange.EntireColumn.OutlineLevel;
            findRight++;

            while (startLevel < checkLevel)
            {
                // E.g. start level 1 and following levels 2, 3, 2, 1: the two level-2 columns go
                // to expand1Range, the level-3 column to expand1AfterRange, and the walk stops at
                // the level-1 column.
                if (checkLevel > (startLevel + 1))
                {
                    if (expand1AfterRange == null)
                        expand1AfterRange = findRange;
                    else
                        expand1AfterRange = Globals.ThisAddIn.Application.Union(expand1AfterRange, findRange,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                }
                else
                {
                    if (expand1Range == null)
                        expand1Range = findRange;
                    else
                        expand1Range = Globals.ThisAddIn.Application.Union(expand1Range, findRange,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                }
                findRange = null;
                findRange = searchSheet.Cells[keyRow, findRight];
                checkLevel = (int)findRange.EntireColumn.OutlineLevel;
                findRight++;
            }

            return;
        }

        /// <summary>
        /// Returns every column right after the selection's first column that is deeper than it, up
        /// to the first column that is not, as cells in the row below the name cell; null when the
        /// key column is outside the TM columns or the next column is not deeper.
        /// </summary>
        public static Excel.Range GetExpandAllRange(Excel.Range selRange, Excel.Range tmNameRange)
        {

            Excel.Range tmRange = GetTMRange(tmNameRange);
            int ruleLeft = tmNameRange.Cells[1].Column + 1;

            int ruleRight = tmRange.Cells[tmRange.Cells.Count].Column;

            int keyLeft = selRange.Cells[1].Column;

            int keyRow = tmNameRange.Cells[1].Row + 1;

            if (ruleLeft > keyLeft || ruleRight < keyLeft)
            {
                return null;
            }

            Excel.Range findRange = null;
            Excel.Worksheet searchSheet = selRange.Worksheet;

            Excel.Range checkRange = searchSheet.Cells[keyRow, keyLeft];
            int startLevel = (int)checkRange.EntireColumn.OutlineLevel;
            checkRange = null;

            int findRight = keyLeft + 1;

            findRange = searchSheet.Cells[keyRow, findRight];
            int checkLevel = (int)findRange.EntireColumn.OutlineLevel;
            findRight++;
            Excel.Range expandrange = null;
            // Unlike GetExpand1Range, all deeper levels go into the one range, so it covers the
            // whole group under the selected column.
            while (startLevel < checkLevel)
            {
                if (expandrange == null)
                    expandrange = findRange;
                else
                    expandrange = Globals.ThisAddIn.Application.Union(expandrange, findRange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                findRange = null;
                findRange = searchSheet.Cells[keyRow, findRight];
                checkLevel = (int)findRange.EntireColumn.OutlineLevel;
                findRight++;
            }
            return expandrange;
        }

    }
}
