/*
 * Links an Excel traceability sheet to an external modeling tool over inter-process channels and
 * moves the Excel selection to the column a link request names. The constructor starts the channel
 * server, subscribes to the server helper's open, close, link and reference-link events, and
 * announces itself to clients that are already known. Dispose undoes this in reverse: it notifies
 * clients, unsubscribes, and then stops the server. A link request first locates a class column by
 * a key in the GUID row, optionally narrowed by class name. It then looks among that column's
 * outline children for an attribute or method, matching by name, parameter count and finally
 * parameter types.
 */
using System;
using System.Collections.Generic;
using SYMERIX.Common;
using Microsoft.Office.Interop.Excel;
using SSV = SYMERIX.LinkInterProcess.VSSRCFindRefResult;
using EA_UMLDATA = SYMERIX.XDDPExcelLinkInterProcess.TMLinkData;
using EA_ATTMETHOD = SYMERIX.LinkInterProcess.TMLinkAttribueMethod;
using EA_TMLINKRESULT = SYMERIX.XDDPExcelLinkInterProcess.TMLinkResult;
using System.Windows.Forms;
using SYMERIX.XDDPExcelLinkInterProcess;
using SYMERIX.UMLProc;
using SYMERIX.XDDPExcelAddin.Properties;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// クラス構造図の各クラスのUMLリンク処理クラス
    /// </summary>
    public class XDDPExcelLinkHandler : IDisposable
    {
        /// <summary>
        /// クライアントとのIPCサーバ
        /// </summary>
        private XDDPExcelLinkIPCServer _serverIPC;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public XDDPExcelLinkHandler()
        {
            // The result is discarded; the call only ensures the client helper singleton exists
            // before the server starts.
            XDDPExcelLinkClientHelperClass.GetInstance();
            _serverIPC = new XDDPExcelLinkIPCServer();
            // The server must be running before events are wired and clients are told, because the
            // ServerOpen calls below pass its PortName.
            _serverIPC.Start("MIXDDPExcel");
            XDDPExcelLinkServerHelperClass.GetInstance().ClientOpenEvent
              += new MelleMex.ChannelOpenCloseDelegate(OnClientOpen);
            XDDPExcelLinkServerHelperClass.GetInstance().ClientCloseEvent
              += new MelleMex.ChannelOpenCloseDelegate(OnClientClose);
            XDDPExcelLinkServerHelperClass.GetInstance().LinkTMEvent
                += new TMLinkDelegate(OnTMLink);
            XDDPExcelLinkServerHelperClass.GetInstance().RefLinkTMEvent
                += new TMRefLinkDelegate(OnRefTMLink);
            // Clients registered before this handler existed are told the port here; later clients
            // arrive through OnClientOpen.
            foreach (MelleMex.ClientObject obj in _serverIPC.ClientObjectList)
            {
                obj.ServerOpen(_serverIPC.PortName);
            }
        }

        /// <summary>
        /// IDisposable実装メソッド
        /// </summary>
        public void Dispose()
        {
            // Clients are notified one by one and any failure is ignored, so that one unreachable
            // client cannot stop the rest from being told or stop the cleanup that follows.
            foreach (MelleMex.ClientObject obj in _serverIPC.ClientObjectList)
            {
                try
                {
                    obj.ServerClose(_serverIPC.PortName);
                }
                catch
                {
                    ;
                }
            }
            // Removing with a new delegate instance works because delegates compare equal when
            // their target and method match, so the handlers added in the constructor are
            // detached.
            XDDPExcelLinkServerHelperClass.GetInstance().ClientOpenEvent
              -= new MelleMex.ChannelOpenCloseDelegate(OnClientOpen);
            XDDPExcelLinkServerHelperClass.GetInstance().ClientCloseEvent
              -= new MelleMex.ChannelOpenCloseDelegate(OnClientClose);
            XDDPExcelLinkServerHelperClass.GetInstance().LinkTMEvent
                -= new TMLinkDelegate(OnTMLink);
            XDDPExcelLinkServerHelperClass.GetInstance().RefLinkTMEvent
                -= new TMRefLinkDelegate(OnRefTMLink);
            try
            {
                // Stop runs after the handlers are detached, so no link event reaches this object
                // while the server shuts down; a failure is only reported to the user.
                _serverIPC.Stop();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// クライアントオブジェクトオープンイベント
        /// </summary>
        /// <param name="channelName">チャンネル名</param>
        private void OnClientOpen(string channelName)
        {
            _serverIPC.AddClientObject(channelName);
        }

        /// <summary>
        /// クライアントオブジェクトクローズイベント
        /// </summary>
        /// <param name="channelName">チャンネル名</param>
        private void OnClientClose(string channelName)
        {
            _serverIPC.DeleteClientObject(channelName);
        }

        /// <summary>
        /// TMリンクイベント
        /// </summary>
        /// <param name="data">UMLリンク情報</param>
        /// <returns>リンクの結果</returns>
        private EA_TMLINKRESULT OnTMLink(EA_UMLDATA data)
        {
            // A request without a key cannot be searched, so it is rejected as a setting error
            // before Excel is touched.
            if (data._linkKeyName == null)
            {
                return EA_TMLINKRESULT.ERROR_SETTING;
            }
            // The Excel main window handle is captured so the warning box below is owned by Excel.
            System.IntPtr hWnd = new System.IntPtr(Globals.ThisAddIn.Application.Hwnd);
            TMRibbonView tmView = TMRibbonView.Instance;
            // Both the GUID row and the name rows must have been set up on the ribbon view;
            // without either one there is no area to search.
            if (tmView.TmGUIDNameRange == null || tmView.TmNameRange == null)
            {
                return EA_TMLINKRESULT.ERROR_SETTING;
            }
            Range foundRange = FindTMLinkDataRange(tmView.TmGUIDNameRange,tmView.TmNameRange,data._linkKeyName,data._linkClassName);
            if(foundRange == null)
            {
                return EA_TMLINKRESULT.ERROR_NOEXISTKEY;
            }
            //正常
            EA_TMLINKRESULT result = EA_TMLINKRESULT.SUCCESS;
            // Recalculation is set to manual and screen updates are turned off while columns are
            // unhidden and selected; the finally block restores both even if a step throws.
            XlCalculation save_calculation = Globals.ThisAddIn.Application.Calculation;
            Globals.ThisAddIn.Application.Calculation = XlCalculation.xlCalculationManual;
            Globals.ThisAddIn.Application.ScreenUpdating = false;
            try
            {
                // Ancestor columns are unhidden first so that the target column, and any child
                // column chosen below, can be shown and selected.
                ShowEntireColumnParent(foundRange);
                //メソッド指定した場合は、メソッド対象に移動する
                if (data._linkAttribulteMethodData != null || !String.IsNullOrEmpty(data._linkAttributeMethod))
                {
                    Range attributeMethodRange = null;
                    if (data._linkAttribulteMethodData != null)
                    {
                        attributeMethodRange = GetAttributeMethodRange(foundRange, data._linkAttribulteMethodData,tmView.TmNameRange);
                    }
                    else if(!String.IsNullOrEmpty(data._linkAttributeMethod))
                    {
                        attributeMethodRange = GetAttributeMethodRange(foundRange, data._linkAttributeMethod,tmView.TmNameRange);
                    }
                    // If no member column matches, the class column stays selected and the result
                    // becomes a warning instead of an error.
                    if (attributeMethodRange != null)
                    {
                        attributeMethodRange.EntireColumn.Hidden = false;
                        foundRange = attributeMethodRange;
                    }
                    else
                    {
                        MSGBox.Show(
                            hWnd,
                            string.Format(
                                Resources.MSG_VSLINK_DONTFIND_WARNING_FORMAT,
                                data._linkAttributeMethod
                            ),
                            Resources.TITLE_WARNING,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning
                        );
                        result = EA_TMLINKRESULT.WARNING_NOATTRIBUTEMETHOD;
                    }
                }

                Range scrollRange = null;
                // When the view has a remembered selection, the target column is intersected with
                // that selection's rows so the cursor keeps its row and only moves to the new
                // column.
                if (tmView.SelectionState._selectTMRange == null)
                {
                    scrollRange = foundRange;
                }
                else
                {
                    scrollRange = Globals.ThisAddIn.Application.Intersect(foundRange.EntireColumn, tmView.SelectionState._selectTMRange.EntireRow);
                }
                scrollRange.Select();
                scrollRange = null;
            }
            finally
            {
                foundRange = null;
                Globals.ThisAddIn.Application.ScreenUpdating = true;
                //計算方法を戻す
                Globals.ThisAddIn.Application.Calculation = save_calculation;
                try
                {
                    // Activating the current process brings Excel to the front after the request
                    // came from another program; failures are ignored so they never change the
                    // returned result.
                    Microsoft.VisualBasic.Interaction.AppActivate(System.Diagnostics.Process.GetCurrentProcess().Id);
                    CommonProc.ActiveWindowWithSetWindowPos();
                }
                catch
                {
                    ;
                }
            }
            return result;
        }

        /// <summary>
        /// 参照元リンクイベント
        /// </summary>
        /// <param name="data"></param>
        /// <returns>リンクの結果</returns>
        private EA_TMLINKRESULT OnRefTMLink(SSV data)
        {
            // Reference-link requests are handed to the source reference controller, and its
            // boolean is mapped to SUCCESS or ERROR_OTHER.
            if (SRCRefContorller.Instance.SRCRefProc(data))
            {
                return EA_TMLINKRESULT.SUCCESS;
            }
            else
            {
                return EA_TMLINKRESULT.ERROR_OTHER;
            }
        }

        /// <summary>
        /// UMLリンクデータのレンジを取得する
        /// </summary>
        /// <param name="tmGUIDNameRange">TMのGUID行のレンジ</param>
        /// <param name="tmNameRange">TMの分類名、項目名、代表名、内容、処理詳細記述名称行のレンジ</param>
        /// <param name="key">対象のキー値</param>
        /// <param name="className">対象のクラス</param>
        /// <returns>対象のレンジ</returns>
        private Range FindTMLinkDataRange(Range tmGUIDNameRange, Range tmNameRange, string key,string className)
        {
            // The key is passed through a method of the local path setting before it is searched
            // for, so the searched text can differ from the raw key.
            string targetValue = Settings.Default.ENV_SETTING_LOCALPASS_DATA.GetApplicableLocalPathFileName(key);
            //TM範囲を求める
            Range currRange = tmNameRange.CurrentRegion;
            //TM範囲の最終列を求める
            int lastColum = currRange.Columns.Count;
            //TM範囲の最終列のアドレスを求める
            int lastIdx = lastColum + currRange.Column - 1;
            //TM範囲の先頭列のアドレスを求める
            int firstIdx = tmNameRange.Column;
            //GUIDレンジから分類名、項目名、代表名、内容、処理詳細記述名称行のレンジを求める
            Range findGUIDRange = tmGUIDNameRange.Resize[System.Type.Missing, lastIdx - firstIdx];

            Range first = null;
            Range foundRange = null;

            Range className_Range = null;
            try
            {
                // The search matches cells that contain the target as a part, not only whole-cell
                // matches, so several columns can hit and are filtered by class name.
                foundRange = findGUIDRange.Find(targetValue, System.Type.Missing,
                    XlFindLookIn.xlValues, XlLookAt.xlPart, System.Type.Missing, XlSearchDirection.xlNext, false,
                    System.Type.Missing, System.Type.Missing);
                // Excel's Find and FindNext wrap around, so the loop stops when the first hit's
                // address comes back; reaching it again means no column had the requested class
                // name.
                while (foundRange != null)
                {
                    if (first == null)
                    {
                        first = foundRange;
                    }
                    else if (foundRange.get_Address(XlReferenceStyle.xlA1) == first.get_Address(XlReferenceStyle.xlA1))
                    {
                        return null;
                    }
                    //クラス名が指定されていない場合、最初に見つかったデータ項目を返す
                    //要素設計や疎通確認書TMの場合はクラス名は指定しない
                    if (className == null)
                    {
                        return foundRange;
                    }

                    //クラス名をチェックしClassName一致したらそれを返す
                    className_Range = Globals.ThisAddIn.Application.Intersect(foundRange.EntireColumn, tmNameRange.EntireRow);
                    if (!ClassProc.RemoveStereoType(className_Range.Value).Equals(className))
                    {
                        try
                        {
                            // If FindNext throws, the loop ends with foundRange set to null, so
                            // the method returns null.
                            foundRange = findGUIDRange.FindNext(foundRange);
                        }
                        catch
                        {
                            foundRange = null;
                            break;
                        }
                    }
                    else
                    {
                        return foundRange;
                    }
                }
            }
            finally
            {
                // The local COM range references are dropped on every exit path, including the
                // early returns inside the loop.
                currRange = null;
                findGUIDRange = null;
                first = null;
                className_Range = null;
            }
            return foundRange;
        }

        /// <summary>
        /// 呼び出し元の親列を表示させる
        /// 要素設計は入力表が隠れているかもしれないため、検索時は常に親を表示させておく
        /// </summary>
        /// <param name="range"></param>
        private void ShowEntireColumnParent(Range range)
        {
            // The starting column is unhidden, then each parent column reported by TMPickupProc is
            // unhidden in turn until it returns null at the top of the outline.
            range.EntireColumn.Hidden = false;
            Range parentRange = range;
            while(true)
            {
                parentRange = TMPickupProc.GetParentColumnOutlineRange(parentRange);
                if(parentRange == null)
                {
                    return;
                }
                parentRange.EntireColumn.Hidden = false;
            }
        }


        /// <summary>
        /// メソッド対象の範囲を取得する
        /// </summary>
        /// <param name="range">対象の検索範囲</param>
        /// <param name="attributeMethod">対象のメソッド情報</param>
        /// <param name="tmNameRange">TM名称行の範囲</param>
        /// <returns>対象の範囲</returns>
        public static Range GetAttributeMethodRange(Range range, EA_ATTMETHOD attributeMethod, Range tmNameRange)
        {
            // The static overloads serve the structured member data from the modeling tool, and
            // the private overloads below serve a member written as a string.
            if (range == null)
            {
                return null;
            }
            // A member can only exist under the class when the next column sits one outline level
            // deeper; an equal or shallower level means the class column has no child columns.
            int currLevel = (int)range.EntireColumn.OutlineLevel;
            Range nextRange = range.Offset[System.Type.Missing, 1];
            int nextLevel = (int)nextRange.EntireColumn.OutlineLevel;
            if (currLevel >= nextLevel)
            {
                return null;
            }
            // The child column is expanded to the name-row range that TMPickupProc groups with it,
            // which becomes the search area for members.
            Range findRange = TMPickupProc.GetSameColumOutlineRange(nextRange, tmNameRange, GET_TMROW_TYPE.TM_NAMERANGE);
            if (findRange == null)
            {
                return null;
            }
            return GetAttributeMethodRangeProc(findRange, attributeMethod, tmNameRange);
        }

        /// <summary>
        /// メソッド対象の範囲を取得する
        /// </summary>
        /// <param name="findRange">対象の範囲</param>
        /// <param name="attributeMethod">対象のメソッド情報</param>
        /// <param name="tmNameRange">TM名称行の範囲</param>
        /// <returns></returns>
        public static Range GetAttributeMethodRangeProc(Range findRange, EA_ATTMETHOD attributeMethod, Range tmNameRange)
        {
            if (findRange == null)
            {
                return null;
            }
            // A method with an empty but non-null argument list is searched as "name()", for
            // example "run()"; a null list (an attribute) searches the bare name.
            string key = attributeMethod._name;
            if (attributeMethod._argumentParameterList != null && attributeMethod._argumentParameterList.Count == 0)
            {
                key += "()";
            }
            List<Range> foundRangeList = GetAttributeMethodRangeCandidateList(findRange, key);

            //候補がない場合
            if (foundRangeList.Count == 0)
            {
                return null;
            }
            //候補が1つ、あるいは引数リストがない(属性など)場合、先頭の候補を設定する
            else if (foundRangeList.Count == 1 || attributeMethod._argumentParameterList == null)
            {
                return foundRangeList[0];
            }

            //FunctionParameterリストを作成
            List<FunctionParameter> funcParamList = new List<FunctionParameter>();
            FunctionParameter funcParam;
            // Each candidate cell's text is parsed as a function signature, and only candidates
            // with the requested number of parameters are kept, each remembering its cell.
            foreach (var item in foundRangeList)
            {
                funcParam = new FunctionParameter(item.Value);
                if (attributeMethod._argumentParameterList.Count == funcParam._paramterList.Count)
                {
                    funcParam._codeFunction = item;
                    funcParamList.Add(funcParam);
                }
            }
            //一致するものがない場合、アウト
            if (funcParamList.Count == 0)
            {
                return null;
            }
            //一致するものが1つの場合、返すのはこれでいい
            else if (funcParamList.Count == 1)
            {
                return funcParamList[0]._codeFunction as Range;
            }
            // Several overloads with the same parameter count are told apart by comparing
            // parameter types in order; if none match, null is returned.
            foreach (var spvsfpListItem in funcParamList)
            {
                if (Equals(spvsfpListItem, attributeMethod))
                {
                    return spvsfpListItem._codeFunction as Range;
                }
            }
            return null;
        }

        /// <summary>
        /// クラス図のクラス構造から対象の範囲を取得する
        /// </summary>
        /// <param name="range">クラス図の設計書行範囲</param>
        /// <param name="attributeMethod">アトリビュート、あるいはメソッド情報</param>
        /// <param name="tmNameRange">TM名称行の範囲</param>
        /// <returns>対象の範囲</returns>
        private Range GetAttributeMethodRange(Range range, string attributeMethod, Range tmNameRange)
        {
            if (range == null)
            {
                return null;
            }
            // Same child-column check as the structured overload, applied to a member given as
            // text.
            int currLevel = (int)range.EntireColumn.OutlineLevel;
            Range nextRange = range.Offset[System.Type.Missing, 1];
            int nextLevel = (int)nextRange.EntireColumn.OutlineLevel;
            if (currLevel >= nextLevel)
            {
                return null;
            }
            Range findRange = TMPickupProc.GetSameColumOutlineRange(nextRange, tmNameRange, GET_TMROW_TYPE.TM_NAMERANGE);
            if (findRange == null)
            {
                return null;
            }
            return GetAttributeMethodRangeProc(findRange, attributeMethod, tmNameRange);
        }

        /// <summary>
        /// クラス図のクラス構造から対象の範囲を取得する
        /// </summary>
        /// <param name="findRange">クラス図の設計書行範囲</param>
        /// <param name="attributeMethod">アトリビュート、あるいはメソッド情報</param>
        /// <param name="tmNameRange">TM名称行の範囲</param>
        /// <returns>対象の範囲</returns>
        private Range GetAttributeMethodRangeProc(Range findRange, string attributeMethod, Range tmNameRange)
        {
            if (findRange == null)
            {
                return null;
            }
            //属性か？
            bool isAttribute = AttributeProc.IsAttribute(attributeMethod);
            //内部関数名
            string lastFunctionName = null;
            string key = null;
            //内部引数
            string lastParams = null;
            //属性なら=の前までをキーにする
            if (isAttribute)
            {
                lastFunctionName = AttributeProc.GetAttributeName(attributeMethod);
                key = lastFunctionName;
            }
            //内部関数で（までをキーにする
            else if (FunctionProc.GetEachParameter(attributeMethod, out lastFunctionName, out lastParams))
            {
                key = lastFunctionName + "(";
            }
            // When the text is neither an attribute nor a parsable function, no search is done.
            if (lastFunctionName == null)
            {
                //プロパティ、あるいは属性、メソッドでもない。
                //何もしないで抜ける
                return null;
            }

            List<Range> foundRangeList = GetAttributeMethodRangeCandidateList(findRange, key);
            //候補がない場合
            if (foundRangeList.Count == 0)
            {
                return null;
            }
            //候補が1つの場合、無条件に設定する
            else if (foundRangeList.Count == 1)
            {
                return foundRangeList[0];
            }
            //アトリビュートなら0番目だけでいい
            if (isAttribute)
            {
                return foundRangeList[0];
            }
            //FunctionParameterリストを作成
            string[] targetParams = lastParams.Split(',');
            List<FunctionParameter> funcParamList = new List<FunctionParameter>();
            int param_length = targetParams.Length;
            if (param_length == 1 && String.IsNullOrEmpty(targetParams[0]))
            {
                param_length = 0;
            }
            FunctionParameter funcParam;
            // Candidates must match the function name exactly and have the same parameter count;
            // this removes hits where the key was only part of a longer name.
            foreach (var item in foundRangeList)
            {
                funcParam = new FunctionParameter(item.Value);
                if (lastFunctionName.Equals(funcParam._functionName) && param_length == funcParam._paramterList.Count)
                {
                    funcParam._codeFunction = item;
                    funcParamList.Add(funcParam);
                }
            }
            //一致するものがない場合、アウト
            if (funcParamList.Count == 0)
            {
                return null;
            }
            //一致するものが1つの場合、返すのはこれでいい
            else if (funcParamList.Count == 1)
            {
                return funcParamList[0]._codeFunction as Range;
            }
            //引数の数あるいは文字列まで一致
            foreach (var fp in funcParamList)
            {
                if (fp.EqualsType(targetParams))
                {
                    return fp._codeFunction as Range;
                }
            }

            return null;
        }
        /// <summary>
        /// FunctionParameterとEA_ATTMETHOD同士の比較
        /// </summary>
        /// <param name="spvsfp">SPVSのFunctionParameter</param>
        /// <param name="attributeMethod">JavaのEA_ATTMETHOD</param>
        /// <returns></returns>
        public static bool Equals(FunctionParameter spvsfp, EA_ATTMETHOD attributeMethod)
        {
            //パラメータの数があっているか
            if (spvsfp._paramterList.Count != attributeMethod._argumentParameterList.Count)
            {
                return false;
            }

            System.Collections.IEnumerator executeEnumerator = attributeMethod._argumentParameterList.GetEnumerator();
            SYMERIX.LinkInterProcess.TMLinkParameter parameter;
            foreach (ParameterItem item in spvsfp._paramterList)
            {
                // The two lists are walked in step; each parameter type matches when it equals
                // either the short or the fully qualified type name of the argument at the same
                // position.
                executeEnumerator.MoveNext();
                parameter = (SYMERIX.LinkInterProcess.TMLinkParameter)executeEnumerator.Current;
                if (!FunctionParameter.EqualsType(item._type, parameter._type._typeName, true)
                  && !FunctionParameter.EqualsType(item._type, parameter._type._fullTypeName, true))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 検索範囲から、文字列が一致する箇所を鑑別して候補として抽出する
        /// </summary>
        /// <param name="range">検索範囲</param>
        /// <param name="key">検索値</param>
        /// <returns>候補のリスト</returns>
        public static List<Range> GetAttributeMethodRangeCandidateList(Range range, string key)
        {
            List<Range> foundRangeList = new List<Range>();
            Range foundRange = null;
            Range first_find = null;
            Range lastRange = null;
            // Formulas rather than displayed values are searched, row by row, with partial
            // matching, so every cell containing the key becomes a candidate in search order.
            foundRange = range.Find(key, System.Type.Missing,
                XlFindLookIn.xlFormulas, XlLookAt.xlPart, XlSearchOrder.xlByRows, XlSearchDirection.xlNext, false,
                System.Type.Missing, System.Type.Missing);
            while (foundRange != null)
            {
                if (first_find == null)
                {
                    first_find = foundRange;
                    foundRangeList.Add(foundRange);
                }
                else
                {
                    // The search wraps around, so it stops when it returns to the first hit or
                    // when FindNext returns the same cell as the previous step; either case would
                    // otherwise loop forever.
                    if (foundRange.get_Address(XlReferenceStyle.xlA1) == first_find.get_Address(XlReferenceStyle.xlA1)
                            || lastRange.get_Address(XlReferenceStyle.xlA1) == foundRange.get_Address(XlReferenceStyle.xlA1))
                    {
                        break;
                    }
                    foundRangeList.Add(foundRange);
                }
                // lastRange is updated before FindNext so the repeat check above always compares
                // against the previous hit; an exception from FindNext ends the search with the
                // candidates found so far.
                try
                {
                    lastRange = foundRange;
                    foundRange = range.FindNext(foundRange);
                }
                catch
                {
                    break;
                }
            }

            // The list may be empty but is never null, so callers can test Count directly.
            return foundRangeList;
        }
    }
}
