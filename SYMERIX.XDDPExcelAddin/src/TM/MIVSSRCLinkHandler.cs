/*
 * Sends a source link or find-reference request, built from the handler's inherited cell and file
 * fields, to the servers listed by a VSSRCLinkIPCClient, and reports the outcome as an
 * XDDPExcelLinkResult. LinkDone and RefLinkDone build a VSSRCLinkData and pass it to LinkDoneProc.
 * FindRefDone repeats the same server loop with FindRefVSSRC and hands a successful answer to
 * SRCRefContorller. Each loop connects a new client, asks servers in list order and disconnects in
 * a finally block. A success outranks a find warning, which outranks other errors, and only when
 * none of these arose does the not-found setting decide whether to open the file directly.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using SYMERIX.VSSRCLinkInterProcess;
using SYMERIX.LinkInterProcess;
using MelleMex;
using SYMERIX.UMLProc;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// Fields and members used here but not declared in this class, such as _srcFileName,
    /// _srcCellValue, _srcSubCellValue, _refPointList, _selectColmun and GetSRCFilename, are
    /// inherited from SRCLinkHandler.
    /// </summary>
    public class MIVSSRCLinkHandler : SRCLinkHandler, ILinkHandler, IDisposable, IRefLinkHandler
    {
        #region コンストラクタ/デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MIVSSRCLinkHandler()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion

        /// <summary>
        /// リンク機能を実行する
        /// </summary>
        /// <param name="srcFilename">リンク対象のソースファイル名</param>
        /// <returns>リンク実行結果</returns>
        public XDDPExcelLinkResult LinkDone(string srcFilename)
        {
            // エラー状態に初期化
            XDDPExcelLinkResult retValue = new XDDPExcelLinkResult();
            // The result starts as ERROR_SETTING so that each early return below reports a
            // settings error without any further work.
            retValue._type = XDDPExcelLinkResultType.ERROR_SETTING;

            // ソースファイル名がNULLの場合
            if (string.IsNullOrEmpty(this._srcFileName))
            {
                return retValue;
            }

            // Only the file-name part of _srcFileName is kept, for the class-name comparison
            // below.
            string tempStrSrcFilename = System.IO.Path.GetFileName(this._srcFileName);

            // VSSRCLinkData carries the request to each server: the source file, an optional class
            // name, whether to show the not-found warning, and an optional attribute method.
            VSSRCLinkData linkData = new VSSRCLinkData();
            linkData._srcFileName = GetSRCFilename();
            linkData._linkClassName = ClassProc.RemoveStereoType(this._srcCellValue);
            // A class name equal to the file name, ignoring case, is dropped so the request names
            // no class; for example, if RemoveStereoType yields "foo.cs" and the path is
            // "C:\src\Foo.cs", "foo.cs" matches "Foo.cs" and _linkClassName becomes empty.
            if (string.Compare(linkData._linkClassName, tempStrSrcFilename, true) == 0)
            {
                linkData._linkClassName = string.Empty;
            }
            linkData._showMSGnotFindWarning = XDDPExcelAddin.Properties.Settings.Default.ENV_SETTING_LINKVS_SHOWWARNING_DONTFINDMSG;
            // 属性メソッドはデータの書式が「属性:記載エリア[:タグ名:属性名]」であることのチェック
            if (this._srcSubCellValue == null)
            {
                linkData._linkAttributeMethod = string.Empty;
            }
            else if (this._srcSubCellValue.IndexOf(':') >= 0)
            {
                linkData._linkAttributeMethod = this._srcSubCellValue;
            }
            else
            {
                linkData._linkAttributeMethod = string.Empty;
            }

            // セルのデータのチェック
            if (string.IsNullOrEmpty(linkData._srcFileName))
            {
                // An empty name from GetSRCFilename ends with ERROR_SETTING before any server is
                // contacted.
                return retValue;
            }

            retValue = null;
            // From here the outcome is whatever LinkDoneProc reports, and the ERROR_SETTING result
            // built above is discarded.
            return LinkDoneProc(linkData);
        }

        /// <summary>
        /// 参照元機能を実行する
        /// </summary>
        /// <param name="srcFilename">参照先対象のソースファイル名</param>
        /// <returns>参照元実行結果</returns>
        public XDDPExcelLinkResult FindRefDone(string srcFilename)
        {
            // The Excel main window handle is taken up front to parent the confirmation dialog
            // shown when no server finds the target.
            IntPtr handle = new IntPtr(Globals.ThisAddIn.Application.Hwnd);
            // エラー状態に初期化
            XDDPExcelLinkResult retValue = new XDDPExcelLinkResult();
            retValue._type = XDDPExcelLinkResultType.ERROR_SETTING;

            // ソースファイル名がNULLの場合
            if (string.IsNullOrEmpty(this._srcFileName))
            {
                return retValue;
            }

            // 呼び先のVSソース起動する/しないの設定を取得
            bool flag_ActivateSomeVS = XDDPExcelAddin.Properties.Settings.Default.ENV_SETTING_LINKVS_ACTIVATESOMEVS;

            // 各最大表示数のチェック用フラグを初期化
            bool maxDisp_Success = false;
            // These three flags record which kinds of server answer occurred. They only ever
            // change from false to true, and after the loop they are read in the order success,
            // then find, then other.
            bool maxDisp_Find = false;
            bool maxDisp_Other = false;

            string tempStrSrcFilename = System.IO.Path.GetFileName(this._srcFileName);

            // Built by the same steps as the request in LinkDone.
            VSSRCLinkData linkData = new VSSRCLinkData();
            linkData._srcFileName = GetSRCFilename();
            linkData._linkClassName = ClassProc.RemoveStereoType(this._srcCellValue);
            if (string.Compare(linkData._linkClassName, tempStrSrcFilename, true) == 0)
            {
                linkData._linkClassName = string.Empty;
            }
            linkData._showMSGnotFindWarning = XDDPExcelAddin.Properties.Settings.Default.ENV_SETTING_LINKVS_SHOWWARNING_DONTFINDMSG;
            // 属性メソッドはデータの書式が「属性:記載エリア[:タグ名:属性名]」であることのチェック
            if (this._srcSubCellValue == null)
            {
                linkData._linkAttributeMethod = string.Empty;
            }
            else if (this._srcSubCellValue.IndexOf(':') >= 0)
            {
                linkData._linkAttributeMethod = this._srcSubCellValue;
            }
            else
            {
                linkData._linkAttributeMethod = string.Empty;
            }

            // セルのデータのチェック
            if (string.IsNullOrEmpty(linkData._srcFileName))
            {
                return retValue;            // 終了
            }
            // カーソルを砂時計に設定
            Microsoft.Office.Interop.Excel.XlMousePointer saveCursor = Globals.ThisAddIn.Application.Cursor;
            // The saved cursor is restored in the outer finally, which runs on the success return,
            // on the return from the catch and on normal exit, so the wait cursor is gone before
            // the dialog below can appear.
            Globals.ThisAddIn.Application.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlWait;
            try
            {
                // リンククライアントクラスを取得
                VSSRCLinkClientHelperClass clientHelper = VSSRCLinkClientHelperClass.GetInstance();

                // A new client is made for each call, and the finally after the loop disconnects
                // it whether the loop finishes, breaks or throws.
                VSSRCLinkIPCClient client = new VSSRCLinkIPCClient();
                VSSRCFindRefResult findRefResult = null;
                // 成功したサーバの検索結果
                VSSRCFindRefResult successResult = null;

                try
                {
                    // サーバに接続
                    client.Connect(SYMERIX.XDDPExcelAddin.Properties.Settings.Default.EAAccsessMutexName, false);
                    // リンク実行
                    foreach (ServerObject serverObject in client.ServerObjectList)
                    {
                        // リンク実行
                        findRefResult = ((VSSRCLinkServerObject)serverObject).FindRefVSSRC(linkData, XDDPExcelAddin.Properties.Settings.Default.ENV_SETTING_REF_BEFOREDOCUMENTSTATE);
                        // With flag_ActivateSomeVS set, every server is asked and no answer stops
                        // the loop, so successResult ends up holding the last successful server's
                        // answer. Otherwise the loop stops at the first success or find warning.
                        if (flag_ActivateSomeVS)
                        {
                            switch (findRefResult._result)
                            {
                                // ERROR_OTHER sets no flag, so it does not count toward the
                                // result. If every server answers ERROR_OTHER, or the server list
                                // is empty, the not-found handling below runs.
                                case VSSRCLinkResult.ERROR_OTHER:
                                    {
                                        break;
                                    }
                                case VSSRCLinkResult.SUCCESS:
                                    {
                                        maxDisp_Success = true;
                                        successResult = findRefResult;
                                        break;
                                    }
                                case VSSRCLinkResult.ERROR_NOEXISTFILE:
                                    {
                                        maxDisp_Find = true;
                                        break;
                                    }
                                case VSSRCLinkResult.ERROR_SETTING:
                                    {
                                        maxDisp_Find = true;
                                        break;
                                    }
                                default:
                                    {
                                        // Any result value not named in this switch raises
                                        // maxDisp_Other.
                                        maxDisp_Other = true;
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            switch (findRefResult._result)
                            {
                                case VSSRCLinkResult.SUCCESS:
                                    {
                                        maxDisp_Success = true;
                                        successResult = findRefResult;
                                        break;
                                    }
                                case VSSRCLinkResult.ERROR_NOEXISTFILE:
                                    {
                                        maxDisp_Find = true;
                                        break;
                                    }
                                case VSSRCLinkResult.ERROR_SETTING:
                                    {
                                        maxDisp_Find = true;
                                        break;
                                    }
                                case VSSRCLinkResult.ERROR_OTHER:
                                    {
                                        break;
                                    }
                                default:
                                    {
                                        maxDisp_Other = true;
                                        break;
                                    }
                            }

                            // The flags accumulate across servers, so this stops right after the
                            // first server whose answer set either flag. For example, answers
                            // ERROR_OTHER and then ERROR_NOEXISTFILE stop after the second server,
                            // even if a third server would have succeeded.
                            if (maxDisp_Success | maxDisp_Find)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception from connecting or from a server, including reading _result
                    // from a null answer, becomes ERROR_OTHER with the exception message; the
                    // finally blocks still disconnect and restore the cursor.
                    retValue._type = XDDPExcelLinkResultType.ERROR_OTHER;
                    retValue._errMsg = ex.Message;
                    return retValue;
                }
                finally
                {
                    client.Disconnect();
                }
                // 処置が成功した場合
                if (maxDisp_Success)
                {
                    // successResult holds the answer of the server that succeeded, not that of the
                    // last server asked.
                    SRCRefContorller.Instance.SRCRefProc(successResult);
                    retValue._type = XDDPExcelLinkResultType.SUCCESS;
                    return retValue;        // 終了
                }
            }
            finally
            {
                Globals.ThisAddIn.Application.Cursor = saveCursor;
            }
            // Reached only without a success. A find warning outranks maxDisp_Other, so a mix of
            // ERROR_NOEXISTFILE and unknown answers gives WARNING_FINDPARAMETER.
            if (maxDisp_Find)
            {
                retValue._type = XDDPExcelLinkResultType.WARNING_FINDPARAMETER;
                return retValue;
            }
            // エラーメッセージ出力
            if (maxDisp_Other)
            {
                retValue._type = XDDPExcelLinkResultType.ERROR_OTHER;
                return retValue;
            }
            // Reached only when no server set any flag.
            bool flag_RunVS = false;
            // 見つからない場合の処理を実行する
            switch (XDDPExcelAddin.Properties.Settings.Default.ENV_SETTING_LINKVS_DONTFIND_ACTION_INDEX)
            {
                // 指示あるまで起動する
                case 0:
                    // 確認のダイアログの表示
                    if (SYMERIX.Common.MSGBox.Show(
                        handle,
                        string.Format(SYMERIX.XDDPExcelAddin.Properties.Resources.MSG_VSLINK_CONFIRM_LOUNCH, linkData._srcFileName),
                        SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_INFORMATION,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        flag_RunVS = true;
                    // Answering No leaves flag_RunVS false and the result still at its initial
                    // ERROR_SETTING.
                    break;

                // 指示なく起動する
                case 1:
                    flag_RunVS = true;
                    break;

                // 何もしない
                case 2:
                    // Doing nothing is reported to the caller as success.
                    retValue._type = XDDPExcelLinkResultType.SUCCESS;
                    break;

                // 定義エラー
                default:
                    // Any index outside 0 to 2 is treated as a settings error.
                    retValue._type = XDDPExcelLinkResultType.ERROR_SETTING;
                    break;
            }
            if (flag_RunVS)
            {
                // The path is checked before it is started, so a missing file comes back as
                // ERROR_NOFILENAME with the path in _openFilename.
                if (!System.IO.File.Exists(linkData._srcFileName))
                {
                    retValue._type = XDDPExcelLinkResultType.ERROR_NOFILENAME;
                    retValue._openFilename = linkData._srcFileName;
                    return retValue;
                }
                // Process.Start is given the file path itself, so the file opens in whatever
                // program the system associates with it.
                System.Diagnostics.Process.Start(linkData._srcFileName);
                retValue._type = XDDPExcelLinkResultType.SUCCESS;
            }
            return retValue;
        }

        /// <summary>
        /// 参照(Ref)元機能を実行する
        /// </summary>
        /// <param name="srcFilename">リンク対象のソースファイル名</param>
        /// <returns>参照(Ref)セルを選択した結果</returns>
        public XDDPExcelLinkResult RefLinkDone(string srcFilename)
        {
            // エラー状態に初期化
            XDDPExcelLinkResult retValue = new XDDPExcelLinkResult();
            retValue._type = XDDPExcelLinkResultType.ERROR_SETTING;

            // ソースファイル名がNULLの場合
            if (string.IsNullOrEmpty(this._srcFileName))
            {
                return retValue;
            }

            // Repeated calls on the column that last linked successfully step through
            // _refPointList in turn and wrap to the start. For example, with three points at index
            // 2, the next call moves to 3, which equals Count, so the index goes back to 0. Any
            // other column starts at index 0.
            if (_refSourceLinkDoneColumn == _selectColmun)
            {
                _refSourceLinkDoneIndex++;
                if (_refPointList.Count <= _refSourceLinkDoneIndex)
                {
                    _refSourceLinkDoneIndex = 0;
                }
            }
            else
            {
                _refSourceLinkDoneIndex = 0;
            }

            // Index 0 is read without a count check, so this relies on _refPointList holding at
            // least one point.
            RefPoint refPoint = _refPointList[_refSourceLinkDoneIndex];

            string filename = GetSRCFilename();
            // Unlike LinkDone, the file must exist before any server is asked.
            if (!System.IO.File.Exists(filename))
            {
                retValue._type = XDDPExcelLinkResultType.ERROR_NOFILENAME;
                retValue._openFilename = filename;
                return retValue;
            }

            VSSRCLinkData linkData = new VSSRCLinkData();
            linkData._srcFileName = filename;
            // Only the file and the line point are sent, and the class name and attribute method
            // stay unset.
            linkData._linkLinePoint = refPoint;

            retValue = LinkDoneProc(linkData);
            // The column is recorded only on success. After a failure on a new column the next
            // call starts again at index 0, while a failure on the column already recorded keeps
            // the advanced index.
            if (retValue._type == XDDPExcelLinkResultType.SUCCESS)
            {
                _refSourceLinkDoneColumn = _selectColmun;
            }
            return retValue;
        }

        /// <summary>
        /// This server loop is shared by LinkDone and RefLinkDone. It asks each server through
        /// LinkVSSRC under the same flag rules as FindRefDone, but keeps only the kind of result
        /// and not the answer itself. Unlike FindRefDone it does not change the cursor, and its
        /// result object starts without ERROR_SETTING, so paths that set no type return that
        /// object's default _type.
        /// </summary>
        private XDDPExcelLinkResult LinkDoneProc(VSSRCLinkData linkData)
        {
            IntPtr handle = new IntPtr(Globals.ThisAddIn.Application.Hwnd);
            // エラー状態に初期化
            XDDPExcelLinkResult retValue = new XDDPExcelLinkResult();
            // 呼び先のVSソース起動する/しないの設定を取得
            bool flag_ActivateSomeVS = XDDPExcelAddin.Properties.Settings.Default.ENV_SETTING_LINKVS_ACTIVATESOMEVS;

            // 各最大表示数のチェック用フラグを初期化
            bool maxDisp_Success = false;
            bool maxDisp_Find = false;
            bool maxDisp_Other = false;

            // リンククライアントクラスを取得
            VSSRCLinkClientHelperClass clientHelper = VSSRCLinkClientHelperClass.GetInstance();

            VSSRCLinkIPCClient client = new VSSRCLinkIPCClient();
            try
            {
                // サーバに接続
                client.Connect(SYMERIX.XDDPExcelAddin.Properties.Settings.Default.EAAccsessMutexName, false);
                // リンク実行
                foreach (ServerObject serverObject in client.ServerObjectList)
                {
                    // リンク実行
                    VSSRCLinkResult result = ((VSSRCLinkServerObject)serverObject).LinkVSSRC(linkData);
                    // As in FindRefDone, all servers are asked when flag_ActivateSomeVS is set;
                    // otherwise the loop ends at the first success or find warning.
                    if (flag_ActivateSomeVS)
                    {
                        switch (result)
                        {
                            case VSSRCLinkResult.ERROR_OTHER:
                                {
                                    break;
                                }
                            case VSSRCLinkResult.SUCCESS:
                                {
                                    maxDisp_Success = true;
                                    break;
                                }
                            case VSSRCLinkResult.ERROR_NOEXISTFILE:
                                {
                                    maxDisp_Find = true;
                                    break;
                                }
                            case VSSRCLinkResult.ERROR_SETTING:
                                {
                                    maxDisp_Find = true;
                                    break;
                                }
                            default:
                                {
                                    maxDisp_Other = true;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        switch (result)
                        {
                            case VSSRCLinkResult.SUCCESS:
                                {
                                    maxDisp_Success = true;
                                    break;
                                }
                            case VSSRCLinkResult.ERROR_NOEXISTFILE:
                                {
                                    maxDisp_Find = true;
                                    break;
                                }
                            case VSSRCLinkResult.ERROR_SETTING:
                                {
                                    maxDisp_Find = true;
                                    break;
                                }
                            case VSSRCLinkResult.ERROR_OTHER:
                                {
                                    break;
                                }
                            default:
                                {
                                    maxDisp_Other = true;
                                    break;
                                }
                        }

                        if (maxDisp_Success | maxDisp_Find)
                        {
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions become ERROR_OTHER with the message, and the finally still
                // disconnects the client.
                retValue._type = XDDPExcelLinkResultType.ERROR_OTHER;
                retValue._errMsg = ex.Message;
                return retValue;
            }
            finally
            {
                client.Disconnect();
            }

            // 処置が成功した場合
            if (maxDisp_Success)
            {
                retValue._type = XDDPExcelLinkResultType.SUCCESS;
                return retValue;
            }
            // The priority matches FindRefDone: success, then find warning, then other error.
            if (maxDisp_Find)
            {
                retValue._type = XDDPExcelLinkResultType.WARNING_FINDPARAMETER;
                return retValue;
            }
            if (maxDisp_Other)
            {
                retValue._type = XDDPExcelLinkResultType.ERROR_OTHER;
                return retValue;
            }
            bool flag_RunVS = false;
            // 見つからない場合の処理を実行する
            switch (XDDPExcelAddin.Properties.Settings.Default.ENV_SETTING_LINKVS_DONTFIND_ACTION_INDEX)
            {
                // 指示あるまで起動する
                case 0:
                    // 確認のダイアログの表示
                    if (SYMERIX.Common.MSGBox.Show(
                        handle,
                        string.Format(SYMERIX.XDDPExcelAddin.Properties.Resources.MSG_VSLINK_CONFIRM_LOUNCH, linkData._srcFileName),
                        SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_INFORMATION,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) ==  System.Windows.Forms.DialogResult.Yes)
                        flag_RunVS = true;
                    // Answering No returns the result with no type set in this method.
                    break;

                // 指示なく起動する
                case 1:
                    flag_RunVS = true;
                    break;

                // 何もしない
                case 2:
                    retValue._type = XDDPExcelLinkResultType.SUCCESS;
                    break;

                // 定義エラー
                default:
                    // An index outside 0 to 2 is treated as a settings error.
                    retValue._type = XDDPExcelLinkResultType.ERROR_SETTING;
                    break;
            }
            if (flag_RunVS)
            {
                if (!System.IO.File.Exists(linkData._srcFileName))
                {
                    retValue._type = XDDPExcelLinkResultType.ERROR_NOFILENAME;
                    retValue._openFilename = linkData._srcFileName;
                    return retValue;
                }
                // As in FindRefDone, the file is opened by its associated program and the call
                // counts as success.
                System.Diagnostics.Process.Start(linkData._srcFileName);
                retValue._type = XDDPExcelLinkResultType.SUCCESS;
                return retValue;
            }

            return retValue;
        }
    }
}
