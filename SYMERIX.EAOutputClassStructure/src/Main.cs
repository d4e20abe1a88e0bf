/*
 * Adds an output menu to EA and carries out its commands. EA_GetMenuItems builds a two-level menu
 * from the constant labels, and EA_MenuClick dispatches on the clicked label. The four
 * structure-output items set a scope flag and a node-list type. Each then runs one fresh
 * OutputController through package selection, file choice, structure building and CSV writing, and
 * reports the outcome in a message box. The clipboard items go to ClipboardProc, and the settings
 * item opens EnvironmentWnd. The repository's tagged-value property types are re-registered on
 * file open and new, and again when the settings dialog changes their tag names.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using EA;
using SYMERIX.ClassStructure;
using SYMERIX.ClassStructure.CSV;
using SYMERIX.EACommon;
using SYMERIX.EAOutputClassStructure.Properties;

namespace SYMERIX.EAOutputClassStructure
{
    /// <summary>
    /// EA calls these public methods by their names as add-in events, so their names and signatures
    /// must stay as they are.
    /// </summary>
    public class Main
    {
        #region メニュー定義
        // メインメニュー
        private const string _TOPMENU = "-構造出力(&O)";
        // サブメニュー
        private const string _MENU_CLASSOUTPUT_MODULES = "モジュール一括クラス出力(&1)";
        private const string _MENU_CLASSOUTPUT_MODULE = "クラス出力(&2)";
        private const string _MENU_DIAGRAMOUTPUT_MODULES = "モジュール一括ダイアグラム出力(&3)";
        private const string _MENU_DIAGRAMOUTPUT_MODULE = "ダイアグラム出力(&4)";
        /// <summary>
        /// The leading hyphen marks this entry and _TOPMENU as submenu headers; EA then calls
        /// EA_GetMenuItems again with that exact string as menuName.
        /// </summary>
        private const string _MENU_CLIPBOARD = "-クリップボード(&C)";
        private const string _MENU_CLIPBOARD_GUID = "GUID(&G)";
        private const string _MENU_CLIPBOARD_NAME = "名前(&N)";
        private const string _MENU_OPTION = "出力設定(&O)...";
        #endregion

        #region EA連携処理

        /// <summary>
        /// EA処理開始時に呼ばれる
        /// </summary>
        /// <param name="repository"></param>
        /// <returns></returns>
        public String EA_Connect(EA.Repository repository)
        {
            return String.Empty;
        }

        /// <summary>
        /// EA処理終了時に呼び出される
        /// </summary>
        public void EA_Disconnect()
        {
            // Persists any change made in the settings dialog during this session before the
            // add-in is unloaded.
            Settings.Default.Save();
            // Forces a collection and then waits for pending finalizers, so unreachable objects
            // are finalized now rather than at some later point.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// モデルリポジトリがオープンされた時呼ばれる
        /// </summary>
        /// <param name="Repository"></param>
        public void EA_FileOpen(EA.Repository Repository)
        {
            // SetPropertyTypes always adds new entries, so the existing ones with the same tags
            // are deleted first to avoid duplicates.
            PropertyTypesController.RemovePropertyTypes(Repository);
            PropertyTypesController.SetPropertyTypes(Repository);
        }

        /// <summary>
        /// ファイル新規作成時に呼ばれる
        /// </summary>
        public void EA_FileNew(EA.Repository Repository)
        {
            PropertyTypesController.RemovePropertyTypes(Repository);
            PropertyTypesController.SetPropertyTypes(Repository);
        }

        /// <summary>
        /// リポジトリがクローズされるときに呼ばれる
        /// </summary>
        /// <param name="Repository"></param>
        public void EA_FileClose(EA.Repository Repository)
        {
            // The next EA_FileOpen registers the property types again.
            PropertyTypesController.RemovePropertyTypes(Repository);
        }

        /// <summary>
        /// メニューの表示項目を返す
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="location"></param>
        /// <param name="menuName"></param>
        /// <returns></returns>
        public Object EA_GetMenuItems(Repository repository, string location, string menuName)
        {
            // An empty menuName is the request for the top level, so only the submenu header is
            // returned there.
            switch (menuName)
            {
                case "":
                    return _TOPMENU;
                case _TOPMENU:
                    return new string[] { _MENU_CLASSOUTPUT_MODULES, _MENU_CLASSOUTPUT_MODULE, _MENU_DIAGRAMOUTPUT_MODULES, _MENU_DIAGRAMOUTPUT_MODULE, _MENU_CLIPBOARD, _MENU_OPTION };
                // Both submenus are keyed by their full label, hyphen included, which must match
                // the constants exactly.
                case _MENU_CLIPBOARD:
                    return new Object[] { _MENU_CLIPBOARD_GUID, _MENU_CLIPBOARD_NAME };
                // Any other menuName gets an empty string, which adds no items.
                default:
                    return "";
            }
        }

        /// <summary>
        /// ユーザ定義メニューが選択された際呼ばれる
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="location"></param>
        /// <param name="menuName"></param>
        /// <param name="itemName"></param>
        /// <param name="isEnabled"></param>
        /// <param name="isChecked"></param>
        public void EA_GetMenuState(Repository repository, string location, string menuName, string itemName, ref bool isEnabled, ref bool isChecked)
        {

        }

        /// <summary>
        /// メニューがクリックされたら呼ばれる
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="location"></param>
        /// <param name="menuName"></param>
        /// <param name="itemName"></param>
        public void EA_MenuClick(Repository repository, string location, string menuName, string itemName)
        {
            // 構造出力
            bool outputFlag = false;
            // modulePackageFlag true means every direct child package of the selected package is
            // output as a module; false means the selected package alone is output.
            bool modulePackageFlag = false;
            CREATENODELIST_TYPE cnlType = CREATENODELIST_TYPE.CLASS;
            switch (itemName)
            {
                #region メニュー：構造出力(&O)
                // クラス出力
                case _MENU_CLASSOUTPUT_MODULES:   // モジュール群
                    // The four output items differ only in scope flag and node-list type; CLASS
                    // stays the default unless a diagram item sets DIAGRAM.
                    outputFlag = true;
                    modulePackageFlag = true;
                    break;
                case _MENU_CLASSOUTPUT_MODULE:    // モジュール
                    outputFlag = true;
                    modulePackageFlag = false;
                    break;

                // ダイアグラム出力
                case _MENU_DIAGRAMOUTPUT_MODULES: // モジュール群
                    outputFlag = true;
                    modulePackageFlag = true;
                    cnlType = CREATENODELIST_TYPE.DIAGRAM;
                    break;
                case _MENU_DIAGRAMOUTPUT_MODULE:  // モジュール
                    outputFlag = true;
                    modulePackageFlag = false;
                    cnlType = CREATENODELIST_TYPE.DIAGRAM;
                    break;

                // クリップボード
                case _MENU_CLIPBOARD_GUID:
                case _MENU_CLIPBOARD_NAME:
                    // Clipboard items never reach the output code below.
                    ClipboardProc(repository, location, menuName, itemName);
                    return;

                // 出力設定
                case _MENU_OPTION:
                    // The tag names are captured before the dialog opens, because the dialog can
                    // change the settings they come from.
                    var oldTagList = PropertyTypesController.GetTagList();
                    EnvironmentWnd frm = new EnvironmentWnd();
                    var enviRet = frm.ShowDialog();
                    if (enviRet == DialogResult.OK)
                    {
                        // EqualTagList compares the old and new names in order, so the property
                        // types are rebuilt only when a tag name has actually changed.
                        if (!PropertyTypesController.EqualTagList(oldTagList))
                        {
                            // The old names are needed here because the repository still holds the
                            // entries registered under them. The method removes entries from
                            // oldTagList as it matches them.
                            PropertyTypesController.RemovePropertyTypes(repository, oldTagList);
                            PropertyTypesController.SetPropertyTypes(repository);
                        }
                    }
                    return;
                #endregion
                default:
                    return;
            }
            // The steps run in a fixed order: select packages, choose the file, build the
            // structure, then write the CSV. A step runs only if the one before it succeeded.
            if (outputFlag)
            {
                // The timer starts after the save dialog closes, so the time a user spends in the
                // dialog is not counted.
                Stopwatch storedStopWatch = new Stopwatch();
                bool outputOk = false;
                OutputController outputController = new OutputController();
                SETEAMODULEERROR_TYPE ret = outputController.SetModulePackage(repository, modulePackageFlag);
                if (ret == SETEAMODULEERROR_TYPE.NO_ERROR)
                {
                    try
                    {
                        if (outputController.SetOutputFileName())
                        {
                            storedStopWatch.Start();
                            if (outputController.CreateStructureEA(cnlType))
                            {
                                if (outputController.OutputStructuerEA())
                                    outputOk = true;
                            }
                            storedStopWatch.Stop();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The stack trace is appended to the message. outputOk stays false, so the
                        // output-failure message follows this one.
                        MessageBox.Show(string.Format(Resources.ERROR_EXCEPTION, ex.Message + ex.StackTrace), Resources.TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // Maps each selection error from SetModulePackage to its resource text.
                    string message = string.Empty;
                    switch (ret)
                    {
                        case SETEAMODULEERROR_TYPE.ERROR_NOMODULEPACKAGE:
                            message = Resources.ERROR_NOMODULEPACKAGE;
                            break;
                        case SETEAMODULEERROR_TYPE.ERROR_SELECTOTHERPACKAGE:
                            message = Resources.ERROR_SELECTOTHERPACKAG;
                            break;
                        case SETEAMODULEERROR_TYPE.ERROR_SELECTPACKAGES:
                            message = Resources.ERROR_SELECTPACKAGES;
                            break;
                        // An unlisted error code shows an error box with an empty message.
                        default:
                            message = string.Empty;
                            break;
                    }
                    MessageBox.Show(message, Resources.TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Every path that leaves outputOk false shows the output-failure message,
                // including a cancelled save dialog and a failed selection. Elapsed time is shown
                // in whole seconds by integer division: 2500 ms becomes 2.
                if (outputOk)
                    MessageBox.Show(
                    string.Format(Resources.SUCCESS, (int)(storedStopWatch.ElapsedMilliseconds / 1000))
                    , Resources.TITLE_INFORAMTION, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show(string.Format(Resources.ERROR_OUTPUTFILE, outputController.OutputFileName), Resources.TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// 要素の情報をクリップボードに保存する
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="location"></param>
        /// <param name="menuName"></param>
        /// <param name="itemName"></param>
        private void ClipboardProc(Repository repository, string location, string menuName, string itemName)
        {
            string value = string.Empty;
            bool treePreferredFlag = false;
            // 優先して参照するビューを決める
            switch (location)
            {
                // Selections from the main menu and the project tree prefer the tree view, and
                // selections from a diagram prefer the diagram. Any other location keeps the
                // default of false.
                case "MainMenu":
                    treePreferredFlag = true;
                    break;
                case "Diagram":
                    treePreferredFlag = false;
                    break;
                case "TreeView":
                    treePreferredFlag = true;
                    break;
                default:
                    break;
            }

            // If no object can be resolved, the method returns silently with no message.
            if (!EALinkController.Instance.SelectObject(repository, treePreferredFlag))
                return;

            switch (itemName)
            {
                case _MENU_CLIPBOARD_GUID:
                    // The GUID text format comes from the user settings.
                    value = EALinkController.Instance.GetSelectObjectGUID(Settings.Default.ENV_SETTING_CLIPBOARD_GUID_FORMAT);
                    break;

                case _MENU_CLIPBOARD_NAME:
                    // The two settings control whether the stereotype is included and how it is
                    // attached to the name.
                    value = EALinkController.Instance.GetSelectObjectName(repository, 
                        Settings.Default.ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE, Settings.Default.ENV_SETTING_CLIPBOARD_NAME_STAREOTYPE_TAILE);
                    break;
                default:
                    break;
            }

            // An empty value is reported as an error instead of being copied; Clipboard.SetText
            // rejects null or empty text.
            if (string.IsNullOrEmpty(value))
            {
                MessageBox.Show(Resources.ERROR_OUTPUT_CLIPBOARD, Resources.TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Clipboard.SetText(value);
        }
        #endregion
    }
}
