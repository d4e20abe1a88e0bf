/*
 * Turns a chosen folder tree into a Structure and saves it as CSV. SetFolderList fills the list of
 * directories to scan: either the selected folder itself, or each of its immediate subfolders as a
 * separate module. CreateStructureWinDir then writes the filter settings into static fields of
 * WinDirNameSpaceCreater, runs one creator per listed directory and wraps each non-empty result in
 * a Module. OutputStructuerEA saves that structure to the file name picked by SetOutputFileName.
 * The calls therefore need to run in that order: folder and file selection first, structure
 * creation next, output last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace SYMERIX.ClassStructure.WinDirectory
{
    /// <summary>
    /// ファイル
    /// </summary>
    public class WinDirController
    {
        /// <summary>
        ///  ファイルフィルター
        /// </summary>
        public static readonly string outputFileFilter = "CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*";

        //Architect 出力ファイル名
        private string outputFileName;

        //Module情報出力先：フォルダダイレクトリー
        private List<DirectoryInfo> moduleDirList = new List<DirectoryInfo>();

        //ディレクトリのモジュール／パッケージ情報出力フラグ
        private bool outputModulesFlag;

        //チェックアウトフォルダ内の情報を基にした構造体
        private Structure structureWinDir;

        #region プロパティ

        #region 出力ファイル名
        /// <summary>
        /// 出力ファイル名
        /// </summary>
        public string OutputFileName
        {
            get
            {
                // Stays null until SetOutputFileName returns true; a cancelled dialog leaves the
                // previously chosen name in place.
                return outputFileName;
            }

        }
        #endregion

        #region ディレクトリのモジュール／パッケージ情報フラグ
        /// <summary>
        /// ディレクトリのモジュール／パッケージ情報フラグ
        /// </summary>
        public bool OutputModulesFlag 
        { 
            get { 
                return outputModulesFlag; 
            } 
        }
        #endregion

        #region 構造体
        /// <summary>
        /// 構造体
        /// </summary>
        public Structure StructureWinDir 
        {
            get
            {
                // Null until CreateStructureWinDir runs; each run replaces it with a new
                // Structure.
                return structureWinDir;
            }
        }
        #endregion

        #endregion

        #region----ファイル出力処理----
        #region ファイル保存：ダイアログ

        /// <summary>
        /// ファイル保存
        /// </summary>
        /// <returns>True=「保存」 Flase=「キャンセル」</returns>
        public bool SetOutputFileName()
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = outputFileFilter;
            saveDialog.FilterIndex = 1;
            saveDialog.Title = "保存先のファイルを選択してください";
            saveDialog.RestoreDirectory = true;
            // OverwritePrompt asks before replacing an existing file, so a true result can mean
            // overwriting. CheckPathExists keeps the dialog from returning a path whose folder
            // does not exist.
            saveDialog.OverwritePrompt = true;
            saveDialog.CheckPathExists = true;

            //出力ディレクトリ
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                outputFileName = saveDialog.FileName;
                return true;
            }

            return false;
        }

        #endregion
        #endregion

        #region フォルダ設定
        /// <summary>
        /// フォルダ 選択／モジュールパッケージ情報フラグ
        /// </summary>
        /// <param name="outputFlag">TURE: モジュールパッケージ情報, FALSE: 選択したフォルダ</param>
        /// <returns>設定結果</returns>
        public SETWINDIRMODULEERROR_TYPE SetFolderList(bool outputFlag)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "フォルダを指定してください。";

            //最初に選択されるフォルダ。
            fbd.RootFolder = System.Environment.SpecialFolder.Desktop;
            fbd.ShowNewFolderButton = false;

            // Cancelling returns before the flag and the list are touched, so the previous
            // selection stays usable.
            if (fbd.ShowDialog() != DialogResult.OK)
            {
                return SETWINDIRMODULEERROR_TYPE.CANCEL;
            }

            outputModulesFlag = outputFlag;

            // 再選択では前回選択したフォルダを入れ替える
            this.moduleDirList.Clear();
            // Example: selecting a folder Root with subfolders A and B gives two entries, A and B,
            // in module mode, but the single entry Root otherwise.
            if (this.outputModulesFlag == true)
            {
                DirectoryInfo dirInfo = new DirectoryInfo(fbd.SelectedPath);
                // In module mode each immediate subfolder becomes one module; a folder with no
                // subfolders cannot yield any module, so it is rejected with the list left empty.
                if  (dirInfo.GetDirectories().Count() == 0)
                {
                    return SETWINDIRMODULEERROR_TYPE.ERROR_NOMODULEPACKAGE;
                }

                foreach  (DirectoryInfo dir in dirInfo.GetDirectories())
                {
                    this.moduleDirList.Add(dir);
                }
            }
            else
            {
                // In folder mode the selected folder itself is the only entry, and
                // CreateStructureWinDir turns it into a single module named after it.
                this.moduleDirList.Add(new DirectoryInfo(fbd.SelectedPath));
            }

            return SETWINDIRMODULEERROR_TYPE.NO_ERROR;
        }
        #endregion

        #region 構造体生成
        /// <summary>
        /// Architect構造体生成
        /// </summary>
        /// <param name="classFilterName">Classフィルター名</param>
        /// <param name="classExclusiveName">Class除外フィルター名</param>
        /// <param name="folderExclusiveName">フォルダ除外フィルター名</param>
        /// <param name="outputfilename">ファイル名にRelative Pathを付けますか？</param>
        /// <returns>True=NoError False=Error</returns>
        public bool CreateStructureWinDir(string classFilterName, string classExclusiveName, string folderExclusiveName, bool outputfilename)
        {
            //Relative Pathを付ける
            WinDirNameSpaceCreater._outputFilename = outputfilename;

            //Classフィルター変数生成
            WinDirNameSpaceCreater._classFilterList.Clear();
            // 入力がない場合は全てにマッチ
            if (string.IsNullOrEmpty(classFilterName))
            {
                // An empty class filter becomes the single pattern "*", so every file in every
                // scanned folder is considered.
                WinDirNameSpaceCreater._classFilterList.Add("*");
            }
            else
            {
                // Class filters stay plain patterns for DirectoryInfo.GetFiles rather than
                // regexes; "*.cs|*.txt" splits into "*.cs" and "*.txt". Unlike the exclusion
                // filters, empty entries are not removed here.
                string[] filters = classFilterName.Split(WinDirNameSpaceCreater._filterDelimiter);
                WinDirNameSpaceCreater._classFilterList.AddRange(filters);
            }

            //Class除外フィルター変数生成
            WinDirNameSpaceCreater._classExclusiveList.Clear();
            if (!string.IsNullOrEmpty(classExclusiveName))
            {
                // These static lists are read by every WinDirNameSpaceCreater, so they are rebuilt
                // here before any creator runs; the Clear calls drop the settings of the previous
                // call.
                string[] ClassExcFilters = classExclusiveName.Split(new char[] { WinDirNameSpaceCreater._filterDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string filter in ClassExcFilters)
                {
                    // Wildcards become a regex: Escape turns "*" into "\*" and "?" into "\?",
                    // which are then mapped to ".*" and "."; "Test*" becomes "^Test.*$", anchored so
                    // that it matches the whole name as a wildcard does. Empty entries from doubled
                    // delimiters are dropped, as an empty pattern would match every name.
                    string exFilter = Regex.Escape(filter);
                    exFilter = exFilter.Replace("\\*", ".*");
                    exFilter = exFilter.Replace("\\?", ".");
                    WinDirNameSpaceCreater._classExclusiveList.Add(new Regex("^" + exFilter + "$"));
                }
            }

            //Folder除外フィルター変数生成
            WinDirNameSpaceCreater._folderExclusiveList.Clear();
            if (!string.IsNullOrEmpty(folderExclusiveName))
            {
                string[] FolderExFilters = folderExclusiveName.Split(new char[] { WinDirNameSpaceCreater._filterDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string filter in FolderExFilters)
                {
                    // Folder exclusions use the same wildcard-to-regex conversion and are tested
                    // against each subfolder's name, not its full path. The directories in
                    // moduleDirList themselves are never tested.
                    string exFilter = Regex.Escape(filter);
                    exFilter = exFilter.Replace("\\*", ".*");
                    exFilter = exFilter.Replace("\\?", ".");
                    WinDirNameSpaceCreater._folderExclusiveList.Add(new Regex("^" + exFilter + "$"));
                }
            }

            //------Outputデータ格納------//
            {
                // A fresh Structure per call, so modules from an earlier run do not carry over.
                this.structureWinDir = new Structure();

                //* 対象のモジュールパッケージ数だけループ
                foreach (DirectoryInfo dirInfo in  moduleDirList)
                {
                    // A null parent list marks the directory as a root: its own namespace is named
                    // "-", and its subfolders get names that leave out the root's name.
                    WinDirNameSpaceCreater outputDirCreator = new WinDirNameSpaceCreater(dirInfo, null);
                    // A directory whose whole subtree yields no class is skipped and produces no
                    // module.
                    if (outputDirCreator.CreateNodeList())
                    {
                        Module moduleDir = new Module();
                        moduleDir.Name = dirInfo.Name;
                        // The creator's flat namespace list goes into the module's NameSpace
                        // collection.
                        moduleDir.AddList(outputDirCreator.OutputList, moduleDir.NameSpace);

                        // ネームスペース下を階層順に並び替える
                        Node.SortAllNodeList(moduleDir.NameSpace, true);

                        // ストラクチャ下にモジュールパッケージを配置する
                        this.structureWinDir.Add(moduleDir, this.structureWinDir.Module);
                        moduleDir = null;
                    }
                }

                // ストラクチャ下を階層順に並び替える
                Node.SortAllNodeList(this.structureWinDir.Module, true);

                // Always true once reached; skipped or empty directories do not change the result.
                return true;
            }
        }

        #endregion

        #region EA用ファイル出力
        /// <summary>
        /// EA用ファイルを出力
        /// </summary>
        /// <returns>true=no error</returns>
        public bool OutputStructuerEA()
        {
            IStructureDataSource dataSource = new CSV.CSVStructureDataSource();
            // Saves through the CSV data source to whatever path SetOutputFileName last stored, so
            // it depends on that call having succeeded first.
            return dataSource.Save(this.outputFileName, structureWinDir);
        }
        #endregion
    }
}
