/*
 * Works out which source file a selected worksheet cell links to, and which reference points it
 * carries. UpdateChangeSheet builds a list of link path rows from a named table on the active
 * sheet. CheckAndSetLinkEnable and CheckAndSetRefLinkEnable are then called for a selected cell
 * and store what they find in protected fields. GetSRCFilename turns the stored file name into an
 * absolute path, using the chosen link path row, the local path setting and the active workbook's
 * location. Active and RefActive report whether the last checks found anything, and Dispose drops
 * all held state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml.Serialization;
using SYMERIX.XDDPExcelAddin.Properties;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public abstract class SRCLinkHandler
    {

        /// <summary>
        /// Prefix that must stand directly before the braces for CheckFilenameData to accept a
        /// segment, as in f{name.xls}.
        /// </summary>
        public const string FILENAME_TYPE_ID = "f";

        /// <summary>
        /// File name parsed from the link cell; it is non-null only after a successful
        /// CheckAndSetLinkEnable, which is what Active tests.
        /// </summary>
        protected string _srcFileName = null;
        /// <summary>
        /// Name row value in the target column, or in the parent column for a SUBHDNM column, in
        /// which case _srcSubCellValue holds the target column's own name row value.
        /// </summary>
        protected string _srcCellValue = null;
        protected string _srcSubCellValue = null;
        /// <summary>
        /// Link path rows from CreateLinkPathList; null when the sheet has no usable table and
        /// never empty otherwise, so GetSRCFilename can fall back to its first item.
        /// </summary>
        protected List<ILinkPathItem> _LinkPathList = null;
        /// <summary>
        /// Reference points parsed from a cell comment by CheckAndSetRefLinkEnable; RefActive tests
        /// its count.
        /// </summary>
        protected List<SYMERIX.LinkInterProcess.RefPoint> _refPointList = new List<SYMERIX.LinkInterProcess.RefPoint>();
        /// <summary>
        /// Column of the last target accepted by CheckAndSetRefLinkEnable, or -1 when none was
        /// accepted.
        /// </summary>
        protected int _selectColmun = -1;

        /// <summary>
        /// Selected cell kept by CheckAndSetLinkEnable; GetSRCFilename passes it to each link path
        /// item to find the matching row.
        /// </summary>
        protected Microsoft.Office.Interop.Excel.Range _selRange = null;
        /// <summary>
        /// Either a cell holding a 1-based row number or a range that the items search; it is set
        /// and cleared together with _LinkPathList.
        /// </summary>
        protected Microsoft.Office.Interop.Excel.Range _linkPathTargetRange = null;

        /// <summary>参考資料ソース取得解除用</summary>
        protected int _refSourceLinkDoneColumn = -1;
        protected int _refSourceLinkDoneIndex = -1;



        /// <summary>
        /// Drops references to all held state; the two lists are set to null rather than recreated.
        /// </summary>
        public virtual void Dispose()
        {
            _srcFileName = null;
            _srcCellValue = null;
            _srcSubCellValue = null;
            if (_refPointList != null) { _refPointList.Clear(); _refPointList = null; }
            if (_LinkPathList != null) { _LinkPathList.Clear(); _LinkPathList = null; }
            _selRange = null;
            _linkPathTargetRange = null;
        }

        /// <summary>対象シートのリンク状態を再設定する</summary>
        public virtual void UpdateChangeSheet()
        {
            bool isOk = false;
            // TM_HDNM_SRCリンクパス一覧のリンク設定
            Microsoft.Office.Interop.Excel.Range nameRange = null;
            // Only acts when the active sheet carries the SRC link table name; otherwise the
            // previous list and target range are kept as they are.
            if (TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.SRCSOMELINKTABLE, out nameRange))
            {
                bool cellsEnable = false;
                // The value object decides whether the table is usable: a Range, or a string
                // holding an integer such as "2"; anything else leaves cellsEnable false, and the
                // list is then cleared below.
                object nameRangeObj = TMPickupSearchConditionItem.GetValueObject(nameRange);
                if (nameRangeObj is Microsoft.Office.Interop.Excel.Range)
                {
                    cellsEnable = true;
                }
                else
                {
                    int tmp;
                    if (nameRangeObj is string && int.TryParse((string)nameRangeObj, out tmp))
                    {
                        cellsEnable = true;
                    }
                }

                if (cellsEnable)
                {
                    isOk = this.CreateLinkPathList(nameRange);
                    if (isOk)
                    {
                        // A Range value becomes the range that CheckIsTarget searches; for a
                        // number string, nameRange itself is kept, and GetSRCFilename reads it as
                        // a row number when it is a single cell.
                        if (nameRangeObj is Microsoft.Office.Interop.Excel.Range)
                        {
                            _linkPathTargetRange = (Microsoft.Office.Interop.Excel.Range)nameRangeObj;
                        }
                        else
                        {
                            _linkPathTargetRange = nameRange;
                        }
                    }
                }
                // Clearing both keeps the pairing that GetSRCFilename relies on: a non-null list
                // always comes with a target range.
                if (!isOk)
                {
                    if (_LinkPathList != null) { _LinkPathList.Clear(); _LinkPathList = null; }
                    _linkPathTargetRange = null;
                }
            }
        }

        /// <summary>アクティブセルのリンク設定の参照ファイルを取得する</summary>
        public virtual bool CheckAndSetLinkEnable(Microsoft.Office.Interop.Excel.Range tmLinkNameRange, Microsoft.Office.Interop.Excel.Range target, Microsoft.Office.Interop.Excel.Range tmNameRange)
        {
            // Earlier results are cleared first, so a rejected target leaves Active false.
            _srcFileName = null;
            _srcCellValue = null;
            _srcSubCellValue = null;
            _selRange = null;
            // リンク一覧と住所が未設定の場合はオブジェクトは保持しない。
            if (tmLinkNameRange == null || tmNameRange == null) { return false; }
            // 複数範囲リンクはオブジェクトを保持しない。
            if (target.Columns.Count > 1) { return false; }
            // リンク記入欄がリンク一覧より左は判定しない。
            if (tmLinkNameRange.Column > target.Column) { return false; }

            //方法が非常に迂遠と感じる、もっと簡単な方法が編み出されたら誰か教えてほしい。
            _selRange = target;
            Microsoft.Office.Interop.Excel.Range inRange = null;
            Microsoft.Office.Interop.Excel.Range nRange = null;
            Microsoft.Office.Interop.Excel.Range parentRange = null;
            Microsoft.Office.Interop.Excel.Range parentLinkRange = null;
            Microsoft.Office.Interop.Excel.Range adrRange = null;
            // Reads the link row cell in the target's column; the Type.Missing arguments fill
            // Intersect's unused optional parameters.
            inRange = Globals.ThisAddIn.Application.Intersect(target.EntireColumn, tmLinkNameRange.EntireRow, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            string fullName = Globals.ThisAddIn.Application.Application.ActiveWorkbook.FullName;
            try
            {
                if (inRange != null)
                {
                    // Direct case: the target column's own link cell holds an f{...} segment, and
                    // the name row value in that column becomes _srcCellValue.
                    if (CheckFilenameData(inRange.Value, fullName, out _srcFileName))
                    {
                        adrRange = Globals.ThisAddIn.Application.Intersect(target.EntireColumn, tmNameRange.EntireRow, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        if (adrRange != null) { _srcCellValue = adrRange.Value; }
                        return true;

                    }
                    // HD,NM同時確認
                    else if (inRange.EntireColumn.OutlineLevel == (int)TMColumnOutlineType.SUBHDNM)
                    {
                        parentRange = TMPickupProc.GetParentColumnOutlineRange(target);
                        if (parentRange != null)
                        {
                            parentLinkRange = Globals.ThisAddIn.Application.Intersect(parentRange.EntireColumn, tmLinkNameRange.EntireRow, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                            if (parentLinkRange != null)
                            {
                                if (CheckFilenameData(parentLinkRange.Value, fullName, out _srcFileName))
                                {
                                    nRange = Globals.ThisAddIn.Application.Intersect(parentRange.EntireColumn, tmNameRange.EntireRow, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                    if (nRange != null) { _srcCellValue = nRange.Value; }
                                    adrRange = Globals.ThisAddIn.Application.Intersect(target.EntireColumn, tmNameRange.EntireRow, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                    if (adrRange != null) { _srcSubCellValue = adrRange.Value; }
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception during the lookup is only written to the console, and control
                // falls through to the false result below.
                System.Console.WriteLine(e);
            }
            finally
            {
                // Drops the COM range references on every exit, including the successful returns.
                inRange = null;
                nRange = null;
                parentRange = null;
                parentLinkRange = null;
                adrRange = null;
            }
            // _selRange and _srcFileName stay set only on success, where GetSRCFilename uses
            // _selRange to pick a link path row, so Active reports false after a failure too.
            _srcFileName = null;
            _selRange = null;
            return false;
        }

        /// <summary>アクティブセルのリンク設定の参照資料データを取得する</summary>
        public virtual bool CheckAndSetRefLinkEnable(Microsoft.Office.Interop.Excel.Range tmRefNameRange, Microsoft.Office.Interop.Excel.Range target, Microsoft.Office.Interop.Excel.Range tmNameRange)
        {
            // 保持リストをクリアする
            _refPointList.Clear();
            // Reset before validation, so a rejected target leaves RefActive false and the column
            // at -1.
            _selectColmun = -1;

            // リンク一覧と住所が未設定の場合はオブジェクトは保持しない。
            if (tmRefNameRange == null || tmNameRange == null) { return false; }
            // 複数範囲リンクはオブジェクトを保持しない。
            if (target.Columns.Count > 1) { return false; }
            // リンク記入欄がリンク一覧より左は判定しない。
            if (tmNameRange.Column > target.Column) { return false; }

            _selectColmun = target.Column;

            // The reference points are read from the cell comment at the target column and the
            // reference row, not from the cell value.
            Microsoft.Office.Interop.Excel.Comment comment = Globals.ThisAddIn.Application.Intersect(target.EntireColumn, tmRefNameRange.EntireRow, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing).Comment;
            if (comment != null)
            {
                string cmmntText = comment.Text();
                if (string.IsNullOrEmpty(cmmntText) == false)
                {
                    // Lines are split on both CRLF and LF; lines that SetPointString rejects are
                    // skipped, so one bad line does not drop the others.
                    foreach (string row in cmmntText.Replace(Environment.NewLine, "\n").Split('\n'))
                    {
                        SYMERIX.LinkInterProcess.RefPoint refPoint = new SYMERIX.LinkInterProcess.RefPoint(-1, -1);
                        if (refPoint.SetPointString(row)) { _refPointList.Add(refPoint); }
                    }
                }
            }

            // 保持リストが空の場合は取得できない返値
            if (_refPointList.Count == 0)
            {
                return false;
            }
            return true;
        }

        public virtual string GetSRCFilename()
        {
            // Without a link path list, the parsed file name goes straight to the local path and
            // relative path steps.
            string path = _srcFileName;

            // SRCリンクパス処理
            if (_LinkPathList != null)
            {
                int listNo = 0;
                ILinkPathItem selRow = null;

                //SRCリンクパス選択判定処理
                if (_linkPathTargetRange.Count == 1)
                {
                    try
                    {
                        // A single target cell holds a 1-based row number: a value of 2 picks
                        // index 1, while 0, a value above the count or an unreadable value picks
                        // index 0.
                        listNo = (int)_linkPathTargetRange.Value - 1;
                        if (_LinkPathList.Count <= listNo || listNo < 0)
                        {
                            listNo = 0;
                        }
                    }
                    catch
                    {
                    }
                    selRow = _LinkPathList[listNo];
                }
                else
                {
                    // Otherwise the first item whose CheckIsTarget matches the selected cell wins,
                    // and the first item is the fallback.
                    foreach (ILinkPathItem pathItem in _LinkPathList)
                    {
                        if (pathItem.CheckIsTarget(_selRange, _linkPathTargetRange, Microsoft.Office.Interop.Excel.XlSearchOrder.xlByRows))
                        {
                            selRow = pathItem;
                            break;
                        }
                    }
                    if (selRow == null) { selRow = _LinkPathList[0]; }
                }
                // The chosen row rewrites the parsed file name into a path.
                path = selRow.GetPath(path);
            }

            // An optional local path setting may replace the path before it is resolved against
            // the active workbook's full name.
            if (Settings.Default.ENV_SETTING_LOCALPASS_DATA != null)
            {
                path = Settings.Default.ENV_SETTING_LOCALPASS_DATA.GetApplicableFilename(path);
            }

            path = RelativePass.GetAbsolutePass(path, Globals.ThisAddIn.Application.Application.ActiveWorkbook.FullName);
            return path;
        }

        /// <summary>LINKファイル名取得判定</summary>
        public static bool CheckFilenameData(string data, string srcFilename, out string filename)
        {

            // 書式パターン f{hoge-file.xls}

            filename = null;
            if (string.IsNullOrEmpty(data)) { return false; }
            if (data.Length < 3) { return false; }

            // Scans segments of the form prefix{name}; each pass compares the text from cnt up to
            // the next '{' with "f". For example "x{a}f{b.xls}": the first pass sees prefix "x"
            // and moves cnt past the first '}' to 4, and the second pass sees "f" and yields
            // "b.xls".
            int cnt = 0, bIndex = 0, eIndex = 0;
            while (true)
            {
                bIndex = data.IndexOf('{', cnt);
                eIndex = data.IndexOf('}', cnt);

                // Rejects a missing '{', a '{' in the first position, a missing '}', a '}' before
                // the '{' and empty braces.
                if (bIndex > 0 && (bIndex + 1) < eIndex)
                {
                    // The prefix must equal "f" exactly, so other text before it, as in "xf{a}",
                    // does not match.
                    if (data.Substring(cnt, bIndex - cnt).Equals(FILENAME_TYPE_ID))
                    {
                        break;
                    }
                    cnt = eIndex + 1;
                    // Nothing after the last '}' means there is no further segment to check.
                    if (cnt >= data.Length) { return false; }
                    continue;
                }
                return false;
            }
            // Returns the text between the braces, without the braces.
            filename = data.Substring(bIndex + 1, eIndex - bIndex - 1);
            return true;
        }

        /// <summary>
        /// True only while the last CheckAndSetLinkEnable succeeded and no Dispose has run since.
        /// </summary>
        public bool Active
        {
            get
            {
                if (_srcFileName != null) { return true; }
                return false;
            }
        }

        /// <summary>
        /// True when the last CheckAndSetRefLinkEnable parsed at least one reference point.
        /// </summary>
        public bool RefActive
        {
            get
            {
                if (_refPointList.Count > 0) { return true; }
                return false;
            }
        }




        /// <summary>
        /// SRCリンクパス一覧を作成する
        /// </summary>
        private bool CreateLinkPathList(Microsoft.Office.Interop.Excel.Range nameRange)
        {
            // 行オブジェクトを作る
            if (_LinkPathList == null) { _LinkPathList = new List<ILinkPathItem>(); }
            else { _LinkPathList.Clear(); }

            // 格側リンク対象領域
            if (nameRange == null) { return false; }
            // The table is the CurrentRegion around the named cell and needs at least five
            // columns, since columns 2 to 5 of each row are read.
            Microsoft.Office.Interop.Excel.Range rangeObj = nameRange.CurrentRegion;
            if (rangeObj == null) { return false; }
            if (rangeObj.Columns.Count < 5) { return false; }

            // Turns the name's sheet row into a 1-based row within the region and adds one to
            // start below it: a region from row 3 with the name at row 4 gives 3, which is sheet
            // row 5.
            int row = nameRange.Row - rangeObj.Row + 2;

            try
            {
                for (; row <= rangeObj.Rows.Count; row++)
                {
                    // Column 1 of the region is not read; each following row supplies source ID,
                    // destination ID, search condition and name.
                    string sourcePathID = rangeObj.Cells[row, 2].Value;
                    string destPathID = rangeObj.Cells[row, 3].Value;
                    string searchCondition = rangeObj.Cells[row, 4].Value;
                    string name = rangeObj.Cells[row, 5].Value;

                    // The constructor takes name before searchCondition, the reverse of their column
                    // order.
                    _LinkPathList.Add(new SRCLinkPathItem(sourcePathID, destPathID, name, searchCondition));
                }
            }
            catch
            {
                // Any failure while reading rows rejects the whole table, and UpdateChangeSheet
                // then clears the list.
                return false;
            }

            // 行がない一覧も使えないものとして扱う
            return _LinkPathList.Count > 0;
        }
    }
}
