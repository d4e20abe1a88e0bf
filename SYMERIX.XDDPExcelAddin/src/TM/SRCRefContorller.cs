/*
 * Writes source-reference search results onto a traceability sheet: for each link cell in the GUID
 * row, the matching result entry is found by source file name and class name. The count of
 * referencing lines, plus a hidden comment listing them, goes into the reference row under the
 * class or member column. SRCRefProc drives the pass: it copies and localizes the result list,
 * finds the name, link and reference rows through GetRefDataRange, clears old results, and hands
 * each link cell with its successor to CheckRefProc. A shared dictionary keyed by signed relation
 * indexes gathers cells related to those in the active cell's column, and its positive entries are
 * shaded when the pass ends.
 */
namespace SYMERIX.XDDPExcelAddin.TM
{
    using Microsoft.Office.Interop.Excel;
    using Microsoft.Office.Tools.Excel;
    using SYMERIX.Common;
    using SYMERIX.LinkInterProcess;
    using SYMERIX.UMLProc;
    using SYMERIX.XDDPExcelAddin.Properties;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Singleton reached through Instance; the private constructor keeps other code from creating a
    /// second one.
    /// </summary>
    public class SRCRefContorller
    {
        private static readonly SRCRefContorller _instance = new SRCRefContorller();

        private SRCRefContorller()
        {
        }

        /// <summary>
        /// Handles one link cell: linkRange is the current link and nextLinkRange the following one
        /// (null for the last), which bound the name-row columns belonging to this class. On a file
        /// and class match it returns true and removes the matched entry from refDataList, so
        /// SRCRefProc can stop early once every entry is placed.
        /// </summary>
        private bool CheckRefProc(Microsoft.Office.Interop.Excel.Range linkRange, Microsoft.Office.Interop.Excel.Range nextLinkRange, Microsoft.Office.Interop.Excel.Range nameRange, Microsoft.Office.Interop.Excel.Range refRange, List<VSSRCFindRefData> refDataList, Dictionary<int, Microsoft.Office.Interop.Excel.Range> refReleationRnageDic)
        {
            bool matched = false;
            bool bRefRelationRangeHitDic = false;
            // A positive first key means the active cell's column was already processed in an
            // earlier call, because SetRefRelationDic drops every negative key at that point;
            // before then all stored keys are negative.
            if ((refReleationRnageDic.Count > 0) && (refReleationRnageDic.Keys.ElementAt<int>(0) > 0))
            {
                bRefRelationRangeHitDic = true;
            }
            List<VSSRCFindRefData> dataList = this.CheckRefDataFilePath(linkRange, refDataList);
            if (dataList != null)
            {
                Microsoft.Office.Interop.Excel.Range tmHitRange;
                VSSRCFindRefData data = this.CheckRefDataClass(linkRange, nameRange, dataList, out tmHitRange);
                if (data != null)
                {
                    int column;
                    // column is the first column past this class's block: with no next link, the
                    // one after the last name cell; otherwise the next link's column in the name
                    // row.
                    if (nextLinkRange == null)
                    {
                        column = nameRange.Cells.get_Item(nameRange.Cells.Count, Type.Missing).Column + 1;
                    }
                    else
                    {
                        Microsoft.Office.Interop.Excel.Range nextNameRange = Globals.ThisAddIn.Application.Intersect(nextLinkRange.EntireColumn, nameRange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        column = nextNameRange.Cells.get_Item(1, Type.Missing).Column;
                    }
                    int startColumn = tmHitRange.Cells.get_Item(1, Type.Missing).Column;
                    // Columns strictly between the class cell and that boundary hold its
                    // attributes and methods; e.g. class in column 5 and next link in column 9
                    // give 3, so betweenRange covers columns 6 to 8. With 0 it stays null.
                    int betweenCount = (column - startColumn) - 1;
                    Microsoft.Office.Interop.Excel.Range betweenRange = null;
                    if (betweenCount != 0)
                    {
                        betweenRange = tmHitRange.get_Offset(Type.Missing, 1);
                        betweenRange = betweenRange.get_Resize(Type.Missing, betweenCount);
                    }
                    foreach (VSSRCFindRefPointData pointData in data._lineDataDic.Values)
                    {
                        Microsoft.Office.Interop.Excel.Range destination;
                        // Entries without an attribute or method name are counted against the
                        // class column itself.
                        if (string.IsNullOrEmpty(pointData._atterMethodName))
                        {
                            destination = tmHitRange;
                        }
                        else
                        {
                            destination = XDDPExcelLinkHandler.GetAttributeMethodRangeProc(betweenRange, pointData._attribulteMethodData, nameRange);
                        }
                        if (destination != null)
                        {
                            // The reference-row cell in the destination column receives the number
                            // of referencing lines as text.
                            Microsoft.Office.Interop.Excel.Range hitRefRange = Globals.ThisAddIn.Application.Intersect(destination.EntireColumn, refRange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                            hitRefRange.set_Value(Type.Missing, pointData._lineList.Count.ToString());
                            bool bFirstSelHit = false;
                            // Only the active cell's column counts as the selected one; it is
                            // bolded and the flag turns true for the rest of this call, so later
                            // points in this class file their relations under positive keys.
                            if (hitRefRange.Column == Globals.ThisAddIn.Application.ActiveCell.Column)
                            {
                                hitRefRange.Font.Bold = true;
                                bFirstSelHit = true;
                                bRefRelationRangeHitDic = true;
                            }
                            this.SetRefRelationDic(hitRefRange, refReleationRnageDic, pointData, bFirstSelHit, bRefRelationRangeHitDic);
                            string text = string.Empty;
                            foreach (RefPoint point in pointData._lineList)
                            {
                                if (!string.IsNullOrEmpty(text))
                                {
                                    text = text + Environment.NewLine;
                                }
                                text = text + point.GetPointString();
                            }
                            // Reference positions are joined one per line into a hidden cell
                            // comment that moves and sizes with the cell; SRCRefProc clears old
                            // comments before the pass.
                            Microsoft.Office.Interop.Excel.Comment comment = hitRefRange.AddComment(text);
                            comment.Visible = false;
                            comment.Shape.Placement = XlPlacement.xlMoveAndSize;
                            // The column and its parent outline columns are unhidden so a hit is
                            // not left inside a collapsed group.
                            hitRefRange.EntireColumn.Hidden = false;
                            Microsoft.Office.Interop.Excel.Range allParentOutlineRange = TMPickupProc.GetAllParentOutlineRange(hitRefRange, XlSearchOrder.xlByRows);
                            if (allParentOutlineRange != null)
                            {
                                allParentOutlineRange.EntireColumn.Hidden = false;
                            }
                        }
                    }
                    // Removing the entry keeps later links from matching it again.
                    refDataList.Remove(data);
                    matched = true;
                }
            }
            return matched;
        }

        /// <summary>
        /// Rewrites each copied entry's source file name through the local path mapping in the
        /// settings, so it can be compared with the paths written in the link cells.
        /// </summary>
        private void ChangeLocalPathFileName(List<VSSRCFindRefData> dataList)
        {
            foreach (VSSRCFindRefData data in dataList)
            {
                data._srcFileName = Settings.Default.ENV_SETTING_LOCALPASS_DATA.GetApplicableLocalPathFileName(data._srcFileName);
            }
        }

        /// <summary>
        /// tmhitRange is set to the name-row cell in the link's column, and the stereotype is
        /// stripped from its text before comparison. An entry without a class name matches only a
        /// cell reading "-"; otherwise the comparison is exact and case-sensitive. The first match
        /// wins; with none, tmhitRange is reset to null.
        /// </summary>
        private SYMERIX.LinkInterProcess.VSSRCFindRefData CheckRefDataClass(Microsoft.Office.Interop.Excel.Range linkRange, Microsoft.Office.Interop.Excel.Range nameRange, List<VSSRCFindRefData> hitRefDataList, out Microsoft.Office.Interop.Excel.Range tmhitRange)
        {
            tmhitRange = Globals.ThisAddIn.Application.Intersect(linkRange.EntireColumn, nameRange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            string text = ClassProc.RemoveStereoType(tmhitRange.get_Value(Type.Missing));
            foreach (VSSRCFindRefData data in hitRefDataList)
            {
                if (string.IsNullOrEmpty(data._className))
                {
                    if (!text.Equals("-"))
                    {
                        continue;
                    }
                    return data;
                }
                if (text.Equals(data._className))
                {
                    return data;
                }
            }
            tmhitRange = null;
            return null;
        }

        /// <summary>
        /// Collects every entry whose source file name appears anywhere in the link cell's text,
        /// ignoring case. Returns null rather than an empty list when nothing matches, which
        /// CheckRefProc tests for.
        /// </summary>
        private List<VSSRCFindRefData> CheckRefDataFilePath(Microsoft.Office.Interop.Excel.Range linkRange, List<VSSRCFindRefData> refDataList)
        {
            List<VSSRCFindRefData> list = null;
            string str = linkRange.Value2.ToString();
            foreach (VSSRCFindRefData data in refDataList)
            {
                if (str.IndexOf(data._srcFileName, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    if (list == null)
                    {
                        list = new List<VSSRCFindRefData>();
                    }
                    list.Add(data);
                }
            }
            return list;
        }

        /// <summary>
        /// Derives the three rows from the ribbon view's named ranges. columnCount is the distance
        /// from the name range's first column to the last column of its current region; e.g. name
        /// cell in column 2 and region ending in column 6 give 4. tmName is that many cells right
        /// of the name cell, while the GUID and reference rows are resized from their own start.
        /// tmLink keeps only the GUID row's text constants.
        /// </summary>
        private void GetRefDataRange(out Microsoft.Office.Interop.Excel.Range tmName, out Microsoft.Office.Interop.Excel.Range tmLink, out Microsoft.Office.Interop.Excel.Range tmRef)
        {
            TMRibbonView instance = TMRibbonView.Instance;
            tmName = instance.TmNameRange.CurrentRegion;
            int count = tmName.Cells.Count;
            int lastColumn = tmName.Cells.get_Item(count, Type.Missing).Column;
            int column = instance.TmNameRange.Cells.get_Item(1, Type.Missing).Column;
            int columnCount = lastColumn - column;
            tmName = instance.TmNameRange.get_Offset(0, 1).get_Resize(Type.Missing, columnCount);
            Microsoft.Office.Interop.Excel.Range guidRange = instance.TmGUIDNameRange.get_Resize(Type.Missing, columnCount);
            tmLink = guidRange.SpecialCells(XlCellType.xlCellTypeConstants, XlSpecialCellsValue.xlTextValues);
            tmRef = instance.TmRefNameRange.get_Resize(Type.Missing, columnCount);
        }

        public static SRCRefContorller Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Keys are signed relation indexes. Negative keys hold cells seen before the selected
        /// column and are still pending; positive keys hold cells tied to the selected column and
        /// are the only ones shaded at the end.
        /// </summary>
        private void SetRefRelationDic(Microsoft.Office.Interop.Excel.Range hitRefRange, Dictionary<int, Microsoft.Office.Interop.Excel.Range> refReleationRnageDic, VSSRCFindRefPointData pointData, bool bFirstSelHit, bool bRefRelationRangeHitDic)
        {
            int relationKey;
            // For the selected column each relation index r is filed under |r|; a pending entry
            // under -|r| is merged with this cell and promoted, unless |r| already exists.
            // Example: index 3 seen in column D is stored at -3; at selected column F it becomes
            // key 3 holding D and F.
            if (bFirstSelHit)
            {
                int pairKey;
                Microsoft.Office.Interop.Excel.Range pairRange;
                List<int> removeKeys;
                foreach (RefPoint point in pointData._lineList)
                {
                    if (point._relationIndex != 0)
                    {
                        relationKey = pairKey = point._relationIndex;
                        if (point._relationIndex > 0)
                        {
                            pairKey = -pairKey;
                        }
                        else
                        {
                            relationKey = -relationKey;
                        }
                        if (refReleationRnageDic.ContainsKey(pairKey))
                        {
                            pairRange = refReleationRnageDic[pairKey];
                            refReleationRnageDic.Remove(pairKey);
                            if (!refReleationRnageDic.ContainsKey(relationKey))
                            {
                                refReleationRnageDic.Add(relationKey, Globals.ThisAddIn.Application.Union(pairRange, hitRefRange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing));
                            }
                        }
                        else if (!refReleationRnageDic.ContainsKey(relationKey))
                        {
                            refReleationRnageDic.Add(relationKey, hitRefRange);
                        }
                    }
                }
                // Pending entries that the selected column did not claim are discarded, so their
                // cells are never shaded.
                removeKeys = new List<int>();
                foreach (int key in refReleationRnageDic.Keys)
                {
                    if (key < 0)
                    {
                        removeKeys.Add(key);
                    }
                }
                foreach (int key in removeKeys)
                {
                    refReleationRnageDic.Remove(key);
                }
            }
            else
            {
                // Other columns file index r under |r| once the selected column has been seen,
                // else under -|r|. An existing key is widened by union; a new key is added only
                // while still pending, so after the selection only relations it already holds can
                // grow.
                foreach (RefPoint point in pointData._lineList)
                {
                    if (point._relationIndex != 0)
                    {
                        relationKey = point._relationIndex;
                        if (point._relationIndex > 0)
                        {
                            if (!bRefRelationRangeHitDic)
                            {
                                relationKey = -relationKey;
                            }
                        }
                        else if (bRefRelationRangeHitDic)
                        {
                            relationKey = -relationKey;
                        }
                        if (refReleationRnageDic.ContainsKey(relationKey))
                        {
                            refReleationRnageDic[relationKey] = Globals.ThisAddIn.Application.Union(refReleationRnageDic[relationKey], hitRefRange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                        else if (!bRefRelationRangeHitDic)
                        {
                            refReleationRnageDic.Add(relationKey, hitRefRange);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without touching the sheet when any of the three named ranges is unset or
        /// the result has no list; otherwise true, including after an early stop.
        /// </summary>
        public bool SRCRefProc(VSSRCFindRefResult data)
        {
            TMRibbonView instance = TMRibbonView.Instance;
            if (((instance.TmGUIDNameRange == null) || (instance.TmNameRange == null)) || (instance.TmRefNameRange == null))
            {
                return false;
            }
            if (data._refDataList == null)
            {
                return false;
            }
            // Calculation goes to manual and screen updating off for the bulk writes; the finally
            // block restores both, also on an exception or early return.
            XlCalculation calculation = Globals.ThisAddIn.Application.Calculation;
            Globals.ThisAddIn.Application.Calculation = XlCalculation.xlCalculationManual;
            Globals.ThisAddIn.Application.ScreenUpdating = false;
            Dictionary<int, Microsoft.Office.Interop.Excel.Range> refReleationRnageDic = new Dictionary<int, Microsoft.Office.Interop.Excel.Range>();
            try
            {
                Microsoft.Office.Interop.Excel.Range tmName;
                Microsoft.Office.Interop.Excel.Range tmLink;
                Microsoft.Office.Interop.Excel.Range tmRef;
                Microsoft.Office.Interop.Excel.Range linkRange = null;
                // Entries are copied so that rewriting file paths and removing matched entries
                // leave data._refDataList unchanged.
                List<VSSRCFindRefData> refDataList = data._refDataList.Select(d => new VSSRCFindRefData { _srcFileName = d._srcFileName, _className = d._className, _lineDataDic = d._lineDataDic }).ToList();
                this.ChangeLocalPathFileName(refDataList);
                this.GetRefDataRange(out tmName, out tmLink, out tmRef);
                // Clearing formats also removes the bold and shading left by an earlier run.
                tmRef.ClearContents();
                tmRef.ClearComments();
                tmRef.ClearFormats();
                // Each link is handled one step late, when the next link is known and its class
                // block can be bounded; the last one is handled after the loop with no successor.
                foreach (Microsoft.Office.Interop.Excel.Range currentLink in tmLink)
                {
                    if (linkRange != null)
                    {
                        this.CheckRefProc(linkRange, currentLink, tmName, tmRef, refDataList, refReleationRnageDic);
                        // Stops once every entry has been placed; the finally block still shades
                        // and restores settings.
                        if (refDataList.Count == 0)
                        {
                            return true;
                        }
                    }
                    linkRange = currentLink;
                }
                if (linkRange != null)
                {
                    this.CheckRefProc(linkRange, null, tmName, tmRef, refDataList, refReleationRnageDic);
                }
            }
            finally
            {
                // Only positive keys, those linked to the selected column, get the configured
                // relation background colour.
                if (refReleationRnageDic.Count > 0)
                {
                    Color relationColor = Settings.Default.ENV_SETTING_REF_RELEATION_BG_COLOR;
                    foreach (int key in refReleationRnageDic.Keys)
                    {
                        if (key > 0)
                        {
                            refReleationRnageDic[key].Interior.Color = ColorTranslator.ToOle(relationColor);
                        }
                    }
                    refReleationRnageDic.Clear();
                }
                Globals.ThisAddIn.Application.ScreenUpdating = true;
                Globals.ThisAddIn.Application.Calculation = calculation;
            }
            return true;
        }

        /// <summary>
        /// Clears the contents, comments and formatting of the reference row; column visibility is
        /// left unchanged.
        /// </summary>
        public void SRCRefResultClear()
        {
            Microsoft.Office.Interop.Excel.Range tmName;
            Microsoft.Office.Interop.Excel.Range tmLink;
            Microsoft.Office.Interop.Excel.Range tmRef;
            this.GetRefDataRange(out tmName, out tmLink, out tmRef);
            tmRef.ClearContents();
            tmRef.ClearComments();
            tmRef.ClearFormats();
        }
    }
}
