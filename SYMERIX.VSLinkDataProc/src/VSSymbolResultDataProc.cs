/*
 * Collects the locations listed in the Find Symbol Results window and groups them by file, class
 * and member. The count parsed from the window caption decides whether there is anything to read,
 * and the IDE version then picks one of two walks. Both walks copy the current result line to the
 * clipboard, step with Edit.GoToNextLocation, and stop when the copied text equals the first line
 * again. From version 14 each location is reached by a go-to command and classified at the editor
 * caret. Before that, the copied text is parsed for file, line and column, and the file is opened
 * to classify each point.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using EnvDTE;
using EnvDTE80;
using System.Windows.Forms;

using SYMERIX.LinkInterProcess;

namespace SYMERIX.VSLinkDataProc
{
    public class VSSymbolResultDataProc
    {
        /// <summary>
        /// Run before a search so documents whose caret gets moved can be put back afterwards.
        /// </summary>
        public static Dictionary<string, SelectDocumentData> GetExistDocumentDataDic(DTE2 dte)
        {
            Dictionary<string, SelectDocumentData> existDocDic = new Dictionary<string, SelectDocumentData>();
            // Entries are keyed by FullName, so a second Document with the same path is skipped.
            // Documents without an active window or a selection are left out because
            // SelectDocumentData reads the selection's anchor in its constructor.
            foreach (Document document in dte.Documents)
            {
                if (document.ActiveWindow != null && existDocDic.ContainsKey(document.FullName) == false && document.Selection != null)
                {
                    SelectDocumentData documentData = new SelectDocumentData(document);
                    existDocDic.Add(document.FullName, documentData);
                }
            }
            return existDocDic;
        }

        public static VSSRCFindRefResult GetSymbolResult(DTE2 dte, bool beforeDocumentState, Dictionary<string, SelectDocumentData> existDocDic)
        {
            // Finds the hit count in the window caption, e.g. a caption containing ' - 12' matches
            // ' - 12', and Substring(3) drops ' - ' to leave 12.
            Regex pattern = new Regex(" - [0-9]+");
            //探索結果ウインドウを開く
            Window wnd = dte.Windows.Item(EnvDTE.Constants.vsWindowKindFindSymbolResults);
            wnd.Activate();

            string caption = wnd.Caption;
            int findCnt = 0;

            // If the caption has no such number, the match value is empty and Substring(3) throws.
            // An empty result is then returned and existDocDic is left as it is.
            try
            {
                Match matchPattern = pattern.Match(caption);
                findCnt = Int32.Parse(matchPattern.Value.Substring(3));
            }
            catch
            {
                return new VSSRCFindRefResult();
            }

            if (findCnt != 0)
            {
                double vsVer = 0;
                // The leading token of DTE.Version before a space is parsed, e.g. '14.0' gives
                // 14.0. If parsing fails, 1.0 is used, which selects the older walk.
                if (double.TryParse(dte.Version.Split(new char[] { ' ' })[0], out vsVer) == false)
                {
                    vsVer = 1.0;
                }
                if (vsVer < 14.0)
                {
                    return GetSymbolResultBeforeVS2015(dte, beforeDocumentState, existDocDic, wnd);
                }
                else
                {
                    return GetSymbolResult(dte, beforeDocumentState, existDocDic, wnd);
                }
            }
            else
            {
                // With no hits, the saved document states are dropped without restoring anything.
                existDocDic.Clear();
                return new VSSRCFindRefResult();
            }
        }

        /// <summary>
        /// Each location is reached by raising Edit.GoToDefinition when that command is available,
        /// otherwise Edit.GoToReference, so the editor caret lands on it and AddClassData
        /// classifies it there.
        /// </summary>
        public static VSSRCFindRefResult GetSymbolResult(DTE2 dte, bool beforeDocumentState, Dictionary<string, SelectDocumentData> existDocDic, Window wnd)
        {
            VSSRCFindRefResult refResult = new VSSRCFindRefResult();
            object customInOut = new object();
            string startClipboard;

            //定義ジャンプ・リファレンスジャンプ コマンド
            Command definitionCommand = dte.Commands.Item("Edit.GoToDefinition", -1);
            Command referenceCommand = dte.Commands.Item("Edit.GoToReference", 0);

            Command curCommand = referenceCommand;
            // If either command cannot be found, the result is marked CommandFind and nothing is
            // walked.
            if (definitionCommand == null || referenceCommand == null)
            {
                refResult._result = VSSRCLinkResult.CommandFind;
                return refResult;
            }

            Dictionary<string, VSSRCFindRefData> refClassDic = new Dictionary<string, VSSRCFindRefData>();

            // Relation indexes tie references to definitions. Each definition hit increments
            // parentIndex and is stored as its negative, and each reference hit stores the current
            // parentIndex. E.g. hits reference, definition, reference give 0, -1, 1.
            int parentIndex = 0;
            bool beforeParentFlag = false;
            try
            {
                //探索結果ウインドウを開く
                wnd.Activate();
                // The first copied line is the stop marker. If it is empty, only the first
                // location is classified and the loop is skipped.
                startClipboard = CopyAndGetClipboard(dte);

                //定義ジャンプ
                if (definitionCommand.IsAvailable)
                {
                    parentIndex = 1;
                    beforeParentFlag = true;
                    curCommand = definitionCommand;
                }
                dte.Commands.Raise(curCommand.Guid, curCommand.ID, ref customInOut, ref customInOut);
                AddClassData(dte, parentIndex, beforeParentFlag, refClassDic);

                if (string.IsNullOrEmpty(startClipboard) == false)
                {
                    while (true)
                    {
                        // Advancing moves focus to the editor, so the results window is activated
                        // again before the next line is copied.
                        dte.ExecuteCommand("Edit.GoToNextLocation", "");
                        wnd.Activate();
                        string curClipboard = CopyAndGetClipboard(dte);
                        // Reaching the first line again means the list has wrapped around, and the
                        // walk ends.
                        if (startClipboard.Equals(curClipboard))
                        {
                            break;
                        }

                        //リファレンスジャンプ
                        if (definitionCommand.IsAvailable)
                        {
                            parentIndex += 1;
                            beforeParentFlag = true;
                            curCommand = definitionCommand;
                        }
                        else
                        {
                            beforeParentFlag = false;
                            curCommand = referenceCommand;
                        }
                        dte.Commands.Raise(curCommand.Guid, curCommand.ID, ref customInOut, ref customInOut);

                        AddClassData(dte, parentIndex, beforeParentFlag, refClassDic);
                    }
                }
            }
            catch (Exception)
            {
                //Nop
            }

            foreach (VSSRCFindRefData refData in refClassDic.Values)
            {
                foreach (VSSRCFindRefPointData lineData in refData._lineDataDic.Values)
                {
                    foreach (RefPoint pt in lineData._lineList)
                    {
                        // Points recorded before any definition hit still hold 0 and receive the
                        // final parentIndex; in the example above, the leading 0 becomes 1.
                        if (pt._relationIndex == 0)
                        {
                            pt._relationIndex = parentIndex;
                        }
                    }
                }
            }

            // The result has one entry per file-plus-class key, in the dictionary's enumeration
            // order.
            refResult._refDataList = new List<VSSRCFindRefData>(refClassDic.Values);

            // 操作対象の復元
            if (beforeDocumentState == true)
            {
                // Only documents flagged _selectionChange have their caret moved back, to the
                // anchor saved when existDocDic was built.
                foreach (SelectDocumentData documentData in existDocDic.Values)
                {
                    if (documentData._selectionChange)
                    {
                        ((TextSelection)documentData._doc.Selection).MoveToDisplayColumn(documentData._beforPoint._y, documentData._beforPoint._x, false);
                    }
                }
            }

            // The caller's dictionary is emptied on return, so GetExistDocumentDataDic has to be
            // called again before the next search.
            existDocDic.Clear();

            return refResult;
        }

        public static VSSRCFindRefResult GetSymbolResultBeforeVS2015(DTE2 dte, bool beforeDocumentState, Dictionary<string, SelectDocumentData> existDocDic, Window wnd)
        {
            VSSRCFindRefResult refResult = new VSSRCFindRefResult();
            // Holds the copied lines in visiting order, with the stop line added once, first.
            List<string> findInfoList = new List<string>();

            try
            {
                string startClipboard = CopyAndGetClipboard(dte);
                if (string.IsNullOrEmpty(startClipboard) == false)
                {
                    findInfoList.Add(startClipboard);
                    while (true)
                    {
                        dte.ExecuteCommand("Edit.GoToNextLocation", "");

                        wnd.Activate();
                        string curClipboard = CopyAndGetClipboard(dte);
                        if (startClipboard.Equals(curClipboard))
                        {
                            break;
                        }
                        findInfoList.Add(curClipboard);
                    }
                }
            }
            catch (Exception)
            {
                //Nop
            }

            int splitPos;
            int commaPos;
            int closeParenPos;

            Dictionary<string, List<RefPoint>> pointDic = new Dictionary<string,List<RefPoint>>();
            List<RefPoint> pointList = null;
            foreach (string findData in findInfoList)
            {
                // 処理位置の解析
                splitPos = findData.IndexOf(" - ");
                string fileName = findData.Substring(0, splitPos);

                commaPos = findData.IndexOf(',', splitPos);
                closeParenPos = findData.IndexOf(')', commaPos);

                int x = int.Parse(findData.Substring(commaPos + 1, closeParenPos - commaPos - 1));
                // " - " + "(" Length = 4
                int lineStartPos = splitPos + 4;
                int lineNo = int.Parse(findData.Substring(lineStartPos, commaPos - lineStartPos));

                // Column is stored as x and line as y, matching the MoveToDisplayColumn(line,
                // column) call made later.
                RefPoint refPoint = new RefPoint(x, lineNo);

                // Points are grouped per path in the order they were found.
                if (pointDic.TryGetValue(fileName, out pointList))
                {
                    pointList.Add(refPoint);
                }
                else
                {
                    pointList = new List<RefPoint>();
                    pointList.Add(refPoint);
                    pointDic.Add(fileName, pointList);
                }

                pointList = null;
            }

            refResult._refDataList = new List<VSSRCFindRefData>();

            Dictionary<string, Document> openedDocumentDic = new Dictionary<string, Document>();
            foreach (string fullName in pointDic.Keys)
            {
                List<RefPoint> curPointList = pointDic[fullName];
                TextSelection sel;
                // ファイルを開く
                if (existDocDic.ContainsKey(fullName))
                {
                    // For a document that was already open, its existing selection is used and the
                    // flag is set so its caret is restored at the end.
                    SelectDocumentData documentData = existDocDic[fullName];
                    documentData._selectionChange = true;
                    sel = (TextSelection)documentData._doc.Selection;
                }
                else if (openedDocumentDic.ContainsKey(fullName))
                {
                    sel = (TextSelection)openedDocumentDic[fullName].Selection;
                }
                else
                {
                    // Files opened here are recorded in openedDocumentDic so they can be closed
                    // when restoring.
                    Window outWindow = dte.ItemOperations.OpenFile(fullName, EnvDTE.Constants.vsViewKindPrimary);
                    sel = (TextSelection)outWindow.Selection;
                    openedDocumentDic.Add(fullName, outWindow.Document);
                }
                sel.StartOfLine(vsStartOfLineOptions.vsStartOfLineOptionsFirstText, false);
                sel.EndOfLine(false);

                VSSRCFindRefData refData = new VSSRCFindRefData();
                refData._srcFileName = fullName;
                refResult._refDataList.Add(refData);
                // relIndex counts the points handled in this file; the first point sets the class
                // of the file's first entry.
                int relIndex = 0;

                foreach (RefPoint refPoint in curPointList)
                {
                    // The caret is placed on each point so GetDocumentTMLinkData can read the code
                    // elements there.
                    sel.MoveToDisplayColumn(refPoint._y, refPoint._x, false);
                    // 構文の取得
                    VSLinkData linkData = VSLinkDataProcess.GetDocumentTMLinkData(dte, sel);

                    string className = string.Empty;
                    string methodName = string.Empty;
                    TMLinkAttribueMethod attMeth = null;

                    if (linkData._classElm != null)
                    {
                        className = VSLinkDataProcess.GetFullClassName(linkData._classElm);
                    }
                    if (linkData._functionmethodElm != null)
                    {
                        methodName = VSLinkDataProcess.GetNameAttributeMethod(linkData._functionmethodElm);
                        attMeth = VSLinkDataProcess.GetAttributeMethod(linkData._functionmethodElm);
                    }

                    if (relIndex == 0)
                    {
                        refData._className = className;
                    }
                    else
                    {
                        // Consecutive points stay in the current entry while the class name is
                        // unchanged, and two nulls count as equal. A change starts a new entry for
                        // the same file, so points alternating between classes A, B, A give three
                        // entries.
                        bool sameClass = false;
                        if (className == null && refData._className == null)
                        {
                            sameClass = true;
                        }
                        else if (className != null && refData._className != null)
                        {
                            if (refData._className.Equals(className))
                            {
                                sameClass = true;
                            }
                        }

                        if (sameClass == false)
                        {
                            refData = new VSSRCFindRefData();
                            refData._srcFileName = fullName;
                            refData._className = className;
                            refResult._refDataList.Add(refData);
                        }
                    }

                    bool sameLine = false;
                    VSSRCFindRefPointData lineData = null;
                    // sameLine compares the point's member with the last value the entry's
                    // dictionary enumerates, the most recently added member group.
                    if (refData._lineDataDic.Count > 0)
                    {
                        lineData = refData._lineDataDic.Values.ElementAt(refData._lineDataDic.Count - 1);
                        if (lineData._atterMethodName == null && methodName == null)
                        {
                            sameLine = true;
                        }
                        else if (lineData._atterMethodName != null && methodName != null)
                        {
                            if (lineData._atterMethodName.Equals(methodName))
                            {
                                sameLine = true;
                            }
                        }
                    }

                    RefPoint pt = new RefPoint(refPoint._x, refPoint._y);
                    if (sameLine == false)
                    {
                        bool addDic = true;
                        // A point outside any member joins the last nameless group in this entry
                        // when one exists, instead of starting another.
                        if (string.IsNullOrEmpty(methodName))
                        {
                            VSSRCFindRefPointData findData = null;
                            foreach (VSSRCFindRefPointData curData in refData._lineDataDic.Values)
                            {
                                if (string.IsNullOrEmpty(curData._atterMethodName))
                                {
                                    findData = curData;
                                }
                            }

                            if (findData != null)
                            {
                                findData._lineList.Add(pt);
                                addDic = false;
                            }
                        }

                        if (addDic)
                        {
                            // 間に別のメンバーを挟んで同じメンバーに戻った場合は、そのエントリに加える
                            if (refData._lineDataDic.ContainsKey(methodName))
                            {
                                refData._lineDataDic[methodName]._lineList.Add(pt);
                            }
                            else
                            {
                                // The member name is the key, so each name has one group per
                                // entry; the empty string collects points with no member element.
                                refData._lineDataDic.Add(methodName, new VSSRCFindRefPointData(methodName, attMeth, pt));
                            }
                        }
                    }
                    else
                    {
                        lineData._lineList.Add(pt);
                    }
                    relIndex++;
                }
            }

            // Restoring closes the files this walk opened, letting the IDE prompt for unsaved
            // changes. It then moves flagged, already open documents back to their saved anchor.
            if (beforeDocumentState == true)
            {
                foreach (Document curDoc in openedDocumentDic.Values)
                {
                    curDoc.Close(EnvDTE.vsSaveChanges.vsSaveChangesPrompt);
                }
                foreach (SelectDocumentData documentData in existDocDic.Values)
                {
                    if (documentData._selectionChange)
                    {
                        ((TextSelection)documentData._doc.Selection).MoveToDisplayColumn(documentData._beforPoint._y, documentData._beforPoint._x, false);
                    }
                }
            }

            openedDocumentDic.Clear();

            return refResult;
        }

        //
        // 摘要:
        //     クリップボードにCopy,クリップボードテキスト取得
        //
        // 戻り値:
        //     クリップボードの文字列
        //
        // パラメータ:
        //   dte:
        //     DTEクラス.
        public static string CopyAndGetClipboard(DTE2 dte)
        {
            //更新中はエラーになるので要リトライ
            dte.ExecuteCommand("Edit.Copy", "");
            string clipboard = GetClipboard();
            if (string.IsNullOrEmpty(clipboard))
            {
                dte.ExecuteCommand("Edit.Copy", "");
                clipboard = GetClipboard();
            }

            return clipboard;
        }

        //
        // 摘要:
        //     クリップボードにあるテキストを取得
        //
        // 戻り値:
        //     クリップボードにあるテキスト
        public static string GetClipboard()
        {
            // The clipboard is read on a new single-threaded apartment thread, as clipboard access
            // requires. The text comes back through a one-element array, and Join waits until it
            // is set.
            System.Threading.Thread thread = new System.Threading.Thread(GetCipboardText);
            thread.SetApartmentState(ApartmentState.STA);
            string[] cbText = new string[]{string.Empty};
            thread.Start(cbText);
            thread.Join();
            return cbText[0];
        }

        /// <summary>
        /// Thread entry point: expects the string[] created by GetClipboard and writes the
        /// clipboard text into its first slot.
        /// </summary>
        public static void GetCipboardText(object data)
        {
            (data as string[])[0] = Clipboard.GetText();
        }

        /// <summary>
        /// Classifies the editor caret after a go-to command, filing it first under file path plus
        /// class name and then under member name.
        /// </summary>
        private static void AddClassData(DTE2 dte, int parentIndex, bool bParent, Dictionary<string, VSSRCFindRefData> refClassDic)
        {
            int curRelationIndex = parentIndex;
            if (bParent)
            {
                // Definition hits are stored negative, e.g. parentIndex 2 becomes -2, so they can
                // be told apart from references that point at definition 2.
                curRelationIndex *= -1;
            }

            TextSelection sel = (TextSelection)dte.ActiveDocument.Selection;

            // 構文の取得
            VSLinkData linkData = VSLinkDataProcess.GetDocumentTMLinkData(dte, sel);

            string fullName = dte.ActiveDocument.FullName;
            if (fullName == null)
            {
                fullName = string.Empty;
            }
            string className = string.Empty;
            string methodName = string.Empty;
            TMLinkAttribueMethod attMeth = null;

            if (linkData._classElm != null)
            {
                className = VSLinkDataProcess.GetFullClassName(linkData._classElm);
            }
            if (linkData._functionmethodElm != null)
            {
                methodName = VSLinkDataProcess.GetNameAttributeMethod(linkData._functionmethodElm);
                attMeth = VSLinkDataProcess.GetAttributeMethod(linkData._functionmethodElm);
            }

            // The point takes the selection's top point, with display column as x and line as y.
            RefPoint refPoint = new RefPoint(sel.TopPoint.DisplayColumn, sel.TopPoint.Line, curRelationIndex);

            // The key is the path directly followed by the class name, e.g. a.cs and Outer.Inner
            // give 'a.csOuter.Inner'. Points with no class share the key of the bare path.
            string key = fullName + className;
            VSSRCFindRefData refData = null;

            if (refClassDic.ContainsKey(key))
            {
                refData = refClassDic[key];
            }
            else
            {
                refData = new VSSRCFindRefData();
                refData._srcFileName = fullName;
                refData._className = className;
                refClassDic.Add(key, refData);
            }

            // Points for the same member in an entry accumulate in one list, whatever other
            // members were visited in between.
            if (refData._lineDataDic.ContainsKey(methodName))
            {
                VSSRCFindRefPointData curPointLineData = refData._lineDataDic[methodName];
                curPointLineData._lineList.Add(refPoint);
            }
            else
            {
                VSSRCFindRefPointData lineData = new VSSRCFindRefPointData(methodName, attMeth, refPoint);
                refData._lineDataDic.Add(methodName, lineData);
            }
        }
    }
}
