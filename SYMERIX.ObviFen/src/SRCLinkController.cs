/*
 * Runs an IPC server inside Visual Studio that lets other processes open a source file and jump to
 * a class, attribute or method in it, or jump there and collect Find All References results. Start
 * opens the server on the shared port, subscribes four handlers to the helper's events and tells
 * known clients the server opened. Stop notifies clients of closing, unsubscribes and stops the
 * server. Client open and close events add or remove client objects by channel name. Both link
 * handlers find files through the DTE solution and locate code elements with
 * VSFileCodeModelFinder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.Text.RegularExpressions;
using EnvDTE;
using EnvDTE80;
using SYMERIX.Common;
using SYMERIX.VSLinkDataProc;
using SYMERIX.VSSRCLinkInterProcess;
using MelleMex;
using SYMERIX.LinkInterProcess;
using SYMERIX.VSClassFinder;

namespace SYMERIX.ObviFen
{
	public class SRCLinkController
	{
	//---------------------------------Field---------------------------------
		private DTE2 _dte;

	//--------------------------VSSRCLinkIPC member---------------------------------
		private VSSRCLinkIPCServer _serverIPC;

	//----------------------------Method------------------------------------
		public SRCLinkController(DTE2 dte)
		{
			VSSRCLinkServerHelperClass.GetInstance();
			_dte = dte;
		}

		// 開始----------------------------
		public void Start()
		{
			// _serverIPC is first set here, so Start must run before Stop or any handler uses it.
			_serverIPC = new VSSRCLinkIPCServer();
			_serverIPC.Start(InterProcessName.APPPORT_NAME);

			VSSRCLinkServerHelperClass.GetInstance().ClientOpenEvent +=
				new ChannelOpenCloseDelegate(OnClientOpen);
			VSSRCLinkServerHelperClass.GetInstance().ClientCloseEvent +=
				new ChannelOpenCloseDelegate(OnClientClose);

			VSSRCLinkServerHelperClass.GetInstance().LinkVSSRCEvent +=
				new SRCLinkDelegate(OnSRCLink);

			VSSRCLinkServerHelperClass.GetInstance().FindRefVSSRCEvent +=
				new SRCFindRefDelegate(OnSRCFindRef);

 			// リンクコントローラの開始を通知する
			foreach (ClientObject clientObject in _serverIPC.ClientObjectList) {
				// Only clients already in the list are told the server opened; later clients
				// arrive through OnClientOpen.
				clientObject.ServerOpen(_serverIPC.PortName);
			}
		}

		// 終了----------------------------
		public void Stop()
		{
			// 連携終了を通知する
			foreach (ClientObject clientObject in _serverIPC.ClientObjectList) {
				// A failing client is skipped so the remaining clients are still notified and the
				// handlers are still removed.
				try {
					clientObject.ServerClose(_serverIPC.PortName);
				}
				catch {}
			}

			// Removing a freshly created delegate works because delegates compare equal by target
			// and method.
			VSSRCLinkServerHelperClass.GetInstance().ClientOpenEvent -=
				new ChannelOpenCloseDelegate(OnClientOpen);
			VSSRCLinkServerHelperClass.GetInstance().ClientCloseEvent -=
				new ChannelOpenCloseDelegate(OnClientClose);

			VSSRCLinkServerHelperClass.GetInstance().LinkVSSRCEvent -=
				new SRCLinkDelegate(OnSRCLink);

			VSSRCLinkServerHelperClass.GetInstance().FindRefVSSRCEvent -=
				new SRCFindRefDelegate(OnSRCFindRef);

			try {
				_serverIPC.Stop();
			}
			catch (Exception ex) {
				// A failure while stopping is shown to the user instead of being thrown out of
				// package disposal.
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Registered in Start; the channel name is the key later used to delete the client.
		/// </summary>
		private void OnClientOpen(string channelName)
		{
			// クライアントクラスの生成と VSClassLink Client へのConnect
			_serverIPC.AddClientObject(channelName);
		}

		private void OnClientClose(string channelName)
		{
			// VSClassLink Client へのDisconnectとクライアントクラスの破棄
			_serverIPC.DeleteClientObject(channelName);
		}

	//		↓↓↓---------------------機能の実装部分---------------------↓↓↓
		// ソース側をリンクする
		private VSSRCLinkResult OnSRCLink(VSSRCLinkData data)
		{
			// リンク先のファイル名検索
			if (data._srcFileName == null) {
				// Without a file name nothing can be opened, so no file is searched.
				return VSSRCLinkResult.ERROR_SETTING;
			}
			List<string> fileNameList = FilePathProc.GetCppFindFileNameList(data._srcFileName);
			Solution solution = _dte.Solution;
			List<ProjectItem> pItemList = new List<ProjectItem>();
			// Candidate names missing from the solution are skipped.
			foreach (string filename in fileNameList) {
				ProjectItem pItem = solution.FindProjectItem(filename);
				if (pItem != null) {
					pItemList.Add(pItem);
				}
			}
			// None of the candidate names exist in the solution.
			if (pItemList.Count == 0) {
				return VSSRCLinkResult.ERROR_NOEXISTFILE;
			}

			VSSRCLinkResult result = VSSRCLinkResult.ERROR_NOEXISTFILE;
			foreach (ProjectItem pItem in pItemList) {
				// ファイルが既に開かれている場合はそのケースで開く、
				// 開かれていない時は開いて表示する
				Window docWnd = pItem.Open(Constants.vsViewKindCode);
				docWnd.Activate();		// 対象範囲行へ移動するため必ず activateする

				// クラス名と属性名・メソッド名が指定されていない場合は、行間だけ移動する
				if (string.IsNullOrEmpty(data._linkClassName) &&
					string.IsNullOrEmpty(data._linkAttributeMethod)) {
					// With no class, member or line given, opening the file counts as success.
					if (data._linkLinePoint == null) {
						result = VSSRCLinkResult.SUCCESS;
					}
					// 行指定のときは、行の対象部分を表示する
					else {
						// Selection移動
						TextSelection selection = (TextSelection)_dte.ActiveDocument.Selection;
						// Moves the caret to line _y, display column _x, without extending the
						// selection.
						selection.MoveToDisplayColumn(data._linkLinePoint._y, data._linkLinePoint._x, false);
						result = VSSRCLinkResult.SUCCESS;
					}
				}
				// 属性名か、メソッド名が指定されていて
				// そして属性名かメソッド名をリンクさせチェック
				else {
					VSFindKeyword keyword =	new VSFindKeyword(
						data._linkNameSpace, data._linkClassName, data._linkAttributeMethod);
					VSFileCodeModelFinder modelFinder = new VSFileCodeModelFinder(pItem.FileCodeModel);
					// A null or non-CodeElement node leaves the warning result set just below.
					object node = modelFinder.FindNode(keyword);
					// WARNING_NOCLASS and WARNING_NOATTRIBUTEMETHOD mean the file opened but the element
					// was not reached; they become SUCCESS only when a code element is found.
					if (keyword._methodName == null && keyword._attributeName == null) {
						result = VSSRCLinkResult.WARNING_NOCLASS;	// クラスが見つかった
					}
					else {
						result = VSSRCLinkResult.WARNING_NOATTRIBUTEMETHOD;	// 属性・メソッドが見つかった
					}
					// 見つけられたらそこへ移動する
					if (node != null) {
						CodeElement ele = node as CodeElement;
						if (ele != null) {
							// 該当する属性・メソッドが見つかったとき（
							result = VSSRCLinkResult.SUCCESS;
							// 対象ファイルがアクティブな場合だけ、対象範囲行に飛ぶ、
							// 非アクティブだった場合は開いただけ
							if (string.Compare(ele.ProjectItem.FileNames[0], pItem.FileNames[0], true) == 0) {
								// Selection移動
								TextSelection selection = (TextSelection)(_dte.ActiveDocument.Selection);
								// 行移動
								TextPoint point =
									ele.GetStartPoint(vsCMPart.vsCMPartWholeWithAttributes);
								// Moves to the element's start including its attributes and then
								// selects that whole line.
								selection.MoveToPoint(point, false);
								selection.SelectLine();
							}
						}
					}
				}

				// A success stops the search; otherwise the next candidate overwrites result. For
				// example, with two candidates where the first gives WARNING_NOCLASS and the
				// second SUCCESS, SUCCESS is returned. When all fail, the last file's result is
				// returned.
				if (result == VSSRCLinkResult.SUCCESS) {
					break;
				}
			}

			// VStudioへフォーカスセット
			try {
				// Brings Visual Studio to the foreground; errors here are ignored and do not
				// change the result.
				Microsoft.VisualBasic.Interaction.AppActivate(Process.GetCurrentProcess().Id);
				CommonProc.ActiveWindowWithSetWindowPos();
			}
			catch {}

			// The warning appears only for the two WARNING results and only when the caller asked
			// for it.
			if (result == VSSRCLinkResult.WARNING_NOCLASS || 
				result == VSSRCLinkResult.WARNING_NOATTRIBUTEMETHOD) {
				if (data._showMSGnotFindWarning) {
					// Null or empty names appear as empty text in the message.
					string className =
						string.IsNullOrEmpty(data._linkClassName) ? string.Empty : data._linkClassName;
					string attributeMethodName =
						string.IsNullOrEmpty(data._linkAttributeMethod) ? string.Empty : data._linkAttributeMethod;
					MSGBox.Show(
						Process.GetCurrentProcess().MainWindowHandle,
						string.Format(
							Resources.MSG_VSLINK_DONTFIND_WARNING_FORMAT,
							className,
							attributeMethodName),
						Resources.TITLE_WARNING,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Warning);
				}
			}

			return result;
		}

		// ソース側をリンクし、方法フォーカスに対する参照元をリストアップする
		private VSSRCFindRefResult OnSRCFindRef(VSSRCLinkData data, bool beforeDocumentState)
		{
			VSSRCFindRefResult refResult = new VSSRCFindRefResult();
			
			// Unlike OnSRCLink, the file, class and member names are all required here.
			if (data._srcFileName == null || 
				data._linkClassName == null ||
				data._linkAttributeMethod == null) {
				refResult._result = VSSRCLinkResult.ERROR_SETTING;
				return refResult;
			}
			
			// リンク先のファイル名検索
			ProjectItem pItem = _dte.Solution.FindProjectItem(data._srcFileName);
			// The name is looked up exactly as given, without the candidate list OnSRCLink builds.
			if (pItem == null) {
				refResult._result = VSSRCLinkResult.ERROR_NOEXISTFILE;
				return refResult;	// ファイルが見つからなかった
			}

			// クラス名と属性名・メソッド名が指定されていない場合
			if (string.IsNullOrEmpty(data._linkClassName) &&
				string.IsNullOrEmpty(data._linkAttributeMethod)) {
				// Since nulls were rejected above, this catches a class and member that are both
				// empty strings; if only one is empty the search continues.
				refResult._result = VSSRCLinkResult.ERROR_SETTING;
				return refResult;
			}

			// --------------------------------------
			// 属性名か、メソッド名が指定されているとき、
			// そして属性名かメソッド名をリンクさせチェック
			VSSRCLinkResult result;

			VSFindKeyword keyword =	new VSFindKeyword(
				data._linkNameSpace, data._linkClassName, data._linkAttributeMethod);
			VSFileCodeModelFinder modelFinder = new VSFileCodeModelFinder(pItem.FileCodeModel);
			// Same element search as OnSRCLink, but run once on a single file.
			object node = modelFinder.FindNode(keyword);
			if (keyword._methodName == null && keyword._attributeName == null) {
				result = VSSRCLinkResult.WARNING_NOCLASS;	// クラスが見つかった
			}
			else {
				result = VSSRCLinkResult.WARNING_NOATTRIBUTEMETHOD;	// 属性・メソッドが見つかった
			}
			// 見つけられたらそこへ移動する
			if (node != null) {
				Regex digitsPattern = new Regex(@" - [0-9]+");	// 設計書連携情報
				CodeElement ele = node as CodeElement;
				if (ele != null) {
					// Selectionを移動する前に設計書連携整合性を正しくしておく
					//---------------------------------------------
					Dictionary<string, SelectDocumentData> existDocumentDataDic =
						VSSymbolResultDataProc.GetExistDocumentDataDic(_dte);

					// 該当する属性・メソッドが見つかったとき
					result = VSSRCLinkResult.SUCCESS;
					// 参照元を検索し・参照元を検索したことでフォーカスを移動する
					pItem.Open(Constants.vsViewKindCode).Activate();

					// Selection移動＆コードの文脈を表示して選択する
					TextSelection selection = (TextSelection)(_dte.ActiveDocument.Selection);
					// The caret starts at the element's first line, attributes included.
					TextPoint point =
						ele.GetStartPoint(vsCMPart.vsCMPartWholeWithAttributes);
					// クラス名を選択状態にする（念のため行だけ移動しているが、
					//                            見つからなかったときはクラス名を検索する）
					selection.MoveToPoint(point, false);
					// Selects the element's name, matching case, so Find All References acts on
					// that symbol.
					selection.FindText(ele.Name, (int)vsFindOptions.vsFindOptionsMatchCase);

					// 参照の表示を実行する
					_dte.ExecuteCommand("Edit.FindAllReferences", "");

					// 出力ウィンドウの検索結果を取得する
					// （ファイル名のリストを作成して、シンボル参照で使用したファイルをすべて除外リストへ）
					refResult =
						VSSymbolResultDataProc.GetSymbolResult(_dte, beforeDocumentState, existDocumentDataDic);
					// If no element is found, refResult keeps an empty result whose _result is
					// WARNING_NOCLASS or WARNING_NOATTRIBUTEMETHOD.
					existDocumentDataDic.Clear();	// 不要なので削除
				}
			}
			// Overwrites any status set by GetSymbolResult, so the caller sees SUCCESS or one of
			// the two warnings.
			refResult._result = result;

			return refResult;
		}
		//		↑↑↑---------------------機能の実装部分---------------------↑↑↑
	}
}
