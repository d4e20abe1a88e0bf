using System;
using System.Collections.Generic;
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using EnvDTE;
using EnvDTE80;
using SYMERIX.Common;
using SYMERIX.VSLinkDataProc;
using SYMERIX.VSSRCLinkInterProcess;
using SYMERIX.LinkInterProcess;
using SYMERIX.VSClassFinder;
using SYMERIX.EAGUIDLinkInterProcess;

namespace SYMERIX.ObviFen
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	/// </summary>
	/// <remarks>
	/// <para>The minimum requirement for a class to be considered a valid package for Visual Studio
	/// is to implement the IVsPackage interface and register itself with the shell.
	/// This package uses the helper classes defined inside the Managed Package Framework (MPF)
	/// to do it: it derives from
	/// the Package class that provides the implementation
	/// of the IVsPackage interface and uses
	/// the registration attributes
	/// defined in the framework to register itself and its components with
	/// the shell.
	/// </para>
	/// </remarks>
	public class VSAddinPKGPackageBase : Package
	{
	//------------------------------Field------------------------------------
		protected MenuCommand _menu;
		/// <summary>
		/// Null means the link server is not running; EnableSRCLink and the toggle command create
		/// it.
		/// </summary>
		protected SRCLinkController  _srcLinkController;

		//
		/// <summary>
		/// Default constructor of the package.
		/// Inside this method you can place any initialization code that does not require
		/// any Visual Studio service because at this point the package object is created but
		/// not sited yet inside Visual Studio environment. The place to do all the other
		/// initialization is the Initialize method.
		/// </summary>
		public VSAddinPKGPackageBase()
		{
		}

	#region Package Members

		/// <summary>
		/// Initialization of the package; this method is called right after the package is sited, so this is the place
		/// where you can put all the initialization code that rely on services provided by VisualStudio.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			// コマンドサービスの追加
			InitializeVSSRCLink();

			// XDDP -> Excel Link コマンドサービスを追加
			InitializeVSXDDPExcelLink();
			// VS ->EA Excel Link コマンドサービスを追加
			InitializeVSEALink();
		}

		/////////////////////////////////////////////////////////////////////////////
		// Overriden Package Implementation
		#region Package Members

		protected override void Dispose(bool disposing)
		{
			// The server is stopped before the channel is unregistered, so clients can still be
			// told the server is closing.
			if (_srcLinkController != null) {
				_srcLinkController.Stop();
				_srcLinkController = null;
			}

			MelleMex.ChannelRegistry.UnRegisterChannel();

			base.Dispose(disposing);
		}

		#endregion


	#endregion

	//----------------------------VSSRCLinkコマンドサービス--------------------------
		private void InitializeVSSRCLink()
		{
			// Add our command handlers for menu (commands must exist in the .vsct file)
			OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
			// Command ID 0x100 in this set is the on/off toggle for the link server; its Checked
			// state mirrors whether _srcLinkController exists.
			if (null != mcs) {
				// Create the command for the menu item.
				CommandID menuCommandID =
					new CommandID(GuidList.guidObviFenCmdSet, (int)PkgCmdIDList.cmdidLinkDisable);
				MenuCommand menuItem = new MenuCommand(
					new EventHandler(MenuItemCallback), menuCommandID);
				mcs.AddCommand(menuItem);
				_menu = menuItem;
			}
		}

		private void InitializeVSXDDPExcelLink()
		{
			// Add our command handlers for menu (commands must exist in the .vsct file)
			OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
			if (null != mcs) {
				// Create the command for the menu item.
				CommandID menuCommandID =
					new CommandID(GuidList.guidContextMenuCmdSet, (int)PkgCmdIDList.cmdidMIXDDPExcelLinkCommand);
				MenuCommand menuItem = new MenuCommand(
					new EventHandler(TextCodeMenuItemCallback), menuCommandID);
				mcs.AddCommand(menuItem);

				// Create the command for the toolbar item.
				CommandID toolBarCommandID =
					new CommandID(GuidList.guidSolutionToolbarCmdSet, (int)PkgCmdIDList.cmdidMIXDDPExcelLinkCmd);
				MenuCommand toolBarItem = new MenuCommand(
					new EventHandler(ToolBarMenuItemCallback), toolBarCommandID);
				mcs.AddCommand(toolBarItem);

				// Create the command for the menu item.
				CommandID findRefMenuCommandID =
					new CommandID(GuidList.guidContextMenuCmdSet, (int)PkgCmdIDList.cmdidExcelRefCmd);
				MenuCommand findRefMenuItem = new MenuCommand(
					new EventHandler(FindRefMenuItemCallback), findRefMenuCommandID);
				mcs.AddCommand(findRefMenuItem);
			}
		}

		private void InitializeVSEALink()
		{
			// Add our command handlers for menu (commands must exist in the .vsct file)
			OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
			if (null != mcs) {
				// Create the command for the menu item.
				CommandID menuCommandID =
					new CommandID(GuidList.guidContextMenuCmdSet, (int)PkgCmdIDList.cmdidEALinkCommand);
				MenuCommand menuItem = new MenuCommand(
					new EventHandler(VSEAMenuItemCallback), menuCommandID);
				mcs.AddCommand(menuItem);

				// Create the command for the toolbar item.
				CommandID toolBarCommandID =
					new CommandID(GuidList.guidSolutionToolbarCmdSet, (int)PkgCmdIDList.cmdidEALinkCmd);
				MenuCommand toolBarItem = new MenuCommand(
					new EventHandler(VSEAToolBarMenuItemCallback), toolBarCommandID);
				mcs.AddCommand(toolBarItem);
			}
		}

		////開始----------------------
		private void EnableSRCLink()
		{
			// Every spreadsheet and modelling tool command calls this, so links coming back from
			// those tools can be served, and the toggle shows as on.
			if (_menu != null) {
				_menu.Checked = true;
			}
			if (_srcLinkController == null) {
				DTE2 dte = (DTE2)GetService(typeof(DTE));
				_srcLinkController = new SRCLinkController(dte);
				_srcLinkController.Start();
			}
		}

		private void MenuItemCallback(object sender, EventArgs e)
		{
			// The menu check state decides the direction: unchecked starts the server, checked
			// stops it and releases the controller.
			if (!(_menu.Checked)) {
				_menu.Checked = true;
				if (_srcLinkController == null) {
					DTE2 dte = (DTE2)GetService(typeof(DTE));
					_srcLinkController = new SRCLinkController(dte);
					_srcLinkController.Start();
				}
			}
			else {
				_menu.Checked = false;
				if (_srcLinkController != null) {
					_srcLinkController.Stop();
					_srcLinkController = null;
				}
			}
		}

		// for DocumentExcelLink
		private void TextCodeMenuItemCallback(object sender, EventArgs e)
		{
			EnableSRCLink();

			DTE2 dte = (DTE2)GetService(typeof(DTE));
			using (XDDPExcelLinkController excelLink = new XDDPExcelLinkController()) {
				excelLink.DocumentLinkDone(dte);
			}
		}
		// for SolutionToolBarExcelLink
		private void ToolBarMenuItemCallback(object sender, EventArgs e)
		{
			EnableSRCLink();

			DTE2 dte = (DTE2)GetService(typeof(DTE));
			object[] selectItemList;
			IntPtr hWndParent = Process.GetCurrentProcess().MainWindowHandle;

			try {
				// The array cast and the hierarchy calls can throw for some selections; the catch
				// below turns any failure into the bad selection message.
				selectItemList = (object[])dte.ToolWindows.SolutionExplorer.SelectedItems;
				if (selectItemList.Length == 0) {
					MSGBox.Show(hWndParent,
						Resources.ERROR_NOSELECT_SOLUTIONEXPROLERER,
						Resources.TITLE_WARNING,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Warning);
				}
				else if (selectItemList.Length > 1) {
					MSGBox.Show(hWndParent,
						Resources.ERROR_MULTISELECT,
						Resources.TITLE_WARNING,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Warning);
				}
				else {
					bool targetable = false;
					UIHierarchyItem hier = selectItemList[0] as  UIHierarchyItem;
					if (hier != null) {
						// Only single files that have a code model are linked; projects, solutions
						// and non-code items are refused, while other node types are let through.
						if (hier.Object is Project) {
							targetable = false;	// プロジェクト全体はやらない
						}
						else if (hier.Object is Solution) {
							targetable = false;	// ソリューション全体はやらない
						}
						else if (hier.Object is ProjectItem) {
							// コードアイテムの時だけやる
							if ((hier.Object as ProjectItem).FileCodeModel != null) {
								targetable = true;	
							}
							else {
								targetable = false;
							}
						}
						else {
							targetable = true;	// （その他のアイテム構成）
						}
					}
					if (targetable == true) {
						// 選択している項目をファイルにリンクする
						hier.Select(vsUISelectionType.vsUISelectionTypeSelect);
						// DoDefaultAction opens the selected file so it becomes ActiveDocument,
						// which DocumentLinkDone reads.
						dte.ToolWindows.SolutionExplorer.DoDefaultAction();
		
						using (XDDPExcelLinkController excelLink = new XDDPExcelLinkController()) {
							excelLink.DocumentLinkDone(dte);
						}
					}
					else {
						MSGBox.Show(hWndParent,
							Resources.ERROR_BADSELECTITEM,
							Resources.TITLE_WARNING,
							System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Warning);
					}
				}
			}
			catch (Exception) {
				// 途中でエラー（unsupported exception　とかなるので）
				MSGBox.Show(hWndParent,
					Resources.ERROR_BADSELECTITEM,
					Resources.TITLE_WARNING,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}

		// for CurrentCodeWKFRefFindExcelLink
		//開始----------------------
		private void FindRefMenuItemCallback(object sender, EventArgs e)
		{
			EnableSRCLink();

			// コンテキストメニューから呼ばれるので、
			// シンボル参照検索ができているかチェック
			// していれば出力ウィンドウ履歴チェックを行う。
			DTE2 dte = (DTE2)GetService(typeof(DTE));
			IntPtr hWndParent = Process.GetCurrentProcess().MainWindowHandle;
			try {
				// 既存ドキュメントデータを取得しておく
				Dictionary<string, SelectDocumentData> existDocumentDataDic =
					VSSymbolResultDataProc.GetExistDocumentDataDic(dte);

				// シンボル参照結果をチェックし、使用されているドキュメントリストと場所を作成する
				// 出力ウィンドウ　履歴から検索する
				VSSRCFindRefResult finRefResult =
					VSSymbolResultDataProc.GetSymbolResult(dte, true, existDocumentDataDic);
				existDocumentDataDic.Clear();	// 不要なので削除
				// A null reference list means there is no usable symbol search result to paste.
				if (finRefResult._refDataList == null) {
					MSGBox.Show(hWndParent,
						Resources.ERROR_NOSYMBOLRESULTS,
						Resources.TITLE_WARNING,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Warning);
					return;
				}

				// 参照箇所をExcelへ貼り付ける
				using (XDDPExcelLinkController excelLink = new XDDPExcelLinkController()) {
					excelLink.DocumentRefLinkDone(finRefResult);
				}
			}
			catch (Exception ex) {
				MSGBox.Show(hWndParent,
					string.Format(Resources.ERROR_EXCEPTION, ex.Message),
					Resources.TITLE_WARNING,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Warning);
				return;
			}
		}

		private void VSEAMenuItemCallback(object sender, EventArgs e)
		{
			EnableSRCLink();

			DTE2 dte = (DTE2)GetService(typeof(DTE));
			using (EALinkController eaLink = new EALinkController()) {
				eaLink.DocumentLinkDone(dte);
			}
		}

		private void VSEAToolBarMenuItemCallback(object sender, EventArgs e)
		{
			EnableSRCLink();

			DTE2 dte = (DTE2)GetService(typeof(DTE));
			object[] selectItemList;
			IntPtr hWndParent = Process.GetCurrentProcess().MainWindowHandle;

			try {
				// This mirrors ToolBarMenuItemCallback, but sends the selected file to the
				// modelling tool instead of the spreadsheet.
				selectItemList = (object[])dte.ToolWindows.SolutionExplorer.SelectedItems;
				if (selectItemList.Length == 0) {
					MSGBox.Show(hWndParent,
						Resources.ERROR_NOSELECT_SOLUTIONEXPROLERER,
						Resources.TITLE_WARNING,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Warning);
				}
				else if (selectItemList.Length > 1) {
					MSGBox.Show(hWndParent,
						Resources.ERROR_MULTISELECT,
						Resources.TITLE_WARNING,
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Warning);
				}
				else {
					bool targetable = false;
					UIHierarchyItem hier = selectItemList[0] as  UIHierarchyItem;
					if (hier != null) {
						if (hier.Object is Project) {
							targetable = false;	// プロジェクト全体はやらない
						}
						else if (hier.Object is Solution) {
							targetable = false;	// ソリューション全体はやらない
						}
						else if (hier.Object is ProjectItem) {
							// コードアイテムの時だけやる
							if ((hier.Object as ProjectItem).FileCodeModel != null) {
								targetable = true;	
							}
							else {
								targetable = false;
							}
						}
						else {
							targetable = true;	// （その他のアイテム構成）
						}
					}
					if (targetable == true) {
						// 選択している項目をファイルにリンクする
						hier.Select(vsUISelectionType.vsUISelectionTypeSelect);
						dte.ToolWindows.SolutionExplorer.DoDefaultAction();
		
						using (EALinkController eaLink = new EALinkController()) {
							eaLink.DocumentLinkDone(dte);
						}
					}
					else {
						MSGBox.Show(hWndParent,
							Resources.ERROR_BADSELECTITEM,
							Resources.TITLE_WARNING,
							System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Warning);
					}
				}
			}
			catch (Exception) {
				// 途中でエラー（unsupported exception　とかなるので）
				MSGBox.Show(hWndParent,
					Resources.ERROR_BADSELECTITEM,
					Resources.TITLE_WARNING,
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}
	}
}
