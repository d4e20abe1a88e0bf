/*
 * Builds a structure of modules from packages selected in EA and saves it as CSV, and keeps the EA
 * tagged-value property types in step with the tag names held in settings. OutputController is
 * used once per command, in this order: SetModulePackage fills the module package list,
 * SetOutputFileName picks the target file, CreateStructureEA loads the creater static options from
 * settings and builds one Module per package, and OutputStructuerEA writes the result.
 * PropertyTypesController registers, compares and deletes the four property types whose tag names
 * come from settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Holds the state of one output run. Its fields are filled step by step by the call sequence,
    /// and modulePackage is only ever added to.
    /// </summary>
    internal class OutputController
    {
        /// <summary>
        /// Stays null until SetOutputFileName returns true.
        /// </summary>
        private string outputFileName;
        private bool outputModulesFlag;
        /// <summary>
        /// Stays null until CreateStructureEA or Test assigns a new Structure.
        /// </summary>
        private Structure structureEA;

        /// <summary>
        /// 出力ファイル名を返す
        /// </summary>
        public string OutputFileName
        {
            get
            {
                return this.outputFileName;
            }
        }
        /// <summary>
        /// モジュールかどうかを返す
        /// </summary>
        public bool OutputModulesFlag
        {
            get
            {
                return this.outputModulesFlag;
            }
        }

        /// <summary>
        /// ClasssStuructureを返す
        /// </summary>
        public Structure StructureEA
        {
            get
            {
                return this.structureEA;
            }
        }

        /// <summary>
        /// 出力ファイル名を設定する
        /// </summary>
        /// <returns></returns>
        public bool SetOutputFileName()
        {
            // The dialog is disposed once it has been closed.
            SaveFileDialog dlg = new SaveFileDialog();
            // FilterIndex is 1-based, so 1 selects the CSV entry of outputFileFilter.
            dlg.Filter = outputFileFilter;
            dlg.FilterIndex = 1;
            dlg.Title = "保存先のファイルを選択してください";
            dlg.RestoreDirectory = true;
            dlg.OverwritePrompt = true; // 既に存在するファイル名を指定したとき警告する
            dlg.CheckPathExists = true; // 存在しないパスが指定されたとき警告を表示する
            // When the dialog is cancelled, outputFileName keeps its previous value.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.outputFileName = dlg.FileName;
                dlg.Dispose();
                return true;
            }

            dlg.Dispose();
            return false;
        }

        /// <summary>
        /// Packageクラスを設定する
        /// </summary>
        /// <param name="outputModulesFlag">モジュール群か</param>
        /// <returns>成功ならNO_ERRORを返す</returns>
        public SETEAMODULEERROR_TYPE SetModulePackage(Repository repository, bool outputModulesFlag)
        {
            object selectedItem = null;
            // Only a package selected in the project tree is accepted. An element, a diagram or no
            // selection at all returns ERROR_SELECTOTHERPACKAGE.
            ObjectType type = repository.GetTreeSelectedItem(out selectedItem);

            // Packageではなかったらエラー
            if (type != ObjectType.otPackage)
                return SETEAMODULEERROR_TYPE.ERROR_SELECTOTHERPACKAGE;

            // modulePackage設定
            this.outputModulesFlag = outputModulesFlag;
            // In multi-module mode only the direct children become modules; deeper packages are
            // left to the creaters. A package with no children returns ERROR_NOMODULEPACKAGE and
            // adds nothing to the list.
            if (this.outputModulesFlag)
            {
                // 親
                Package parentPackage = (EA.Package)selectedItem;

                // 子がいますか？
                if (parentPackage.Packages.Count == 0)
                    return SETEAMODULEERROR_TYPE.ERROR_NOMODULEPACKAGE;

                // 子をオブジェクトを取り出して新しいリストに格納
                foreach (EA.Package child in parentPackage.Packages)
                    this.modulePackage.Add(child);
            }
            else
            {
                // In single mode the selected package itself is the only module.
                this.modulePackage.Add((EA.Package)selectedItem);

            }
            return SETEAMODULEERROR_TYPE.NO_ERROR;
        }

        /// <summary>
        /// EAの構造を作れ
        /// </summary>
        public bool CreateStructureEA(CREATENODELIST_TYPE cnlType)
        {
            // 処理前準備
            SetTaggedValuesProperty();
            // These calls set static fields shared by every EANameSpaceCreater and
            // EADiagramCreater, so they must run before the first module is processed in this run.
            SetDelemiter(cnlType);

            // 出力情報を作る
            this.structureEA = new Structure();
            // Each package in modulePackage becomes one Module, named after the package and
            // carrying its stereotype.
            foreach (EA.Package modulePackageChild in this.modulePackage)
            {
                // module作成
                EANameSpaceCreater eaNameSpaceCreater = new EANameSpaceCreater(modulePackageChild, ObjectType.otPackage, null);
                eaNameSpaceCreater.CreateNodeList(cnlType);
                Module module = new Module();
                module.Name = modulePackageChild.Name;
                module.Sterotype = modulePackageChild.StereotypeEx;

                // GUID出力のよる所属ネームスペースへの登録
                bool outputGuid = false;
                // Class output and diagram output each have their own setting for whether the
                // package GUID is written.
                switch (cnlType)
                {
                    case CREATENODELIST_TYPE.CLASS:
                        if (Settings.Default.ENV_SETTING_OUTPUTGUID_PACKAGE)
                            outputGuid = true;
                        break;
                    case CREATENODELIST_TYPE.DIAGRAM:
                        if (Settings.Default.ENV_SETTING_OUTPUTGUID_DIAGRAMPKG)
                            outputGuid = true;
                        break;
                    default:
                        break;
                }
                // The package GUID is prefixed with "p" before it is stored in Data.
                if (outputGuid)
                    module.Data = "p" + modulePackageChild.PackageGUID;
                
                // 子があれば登録
                if (eaNameSpaceCreater.OutputList.Count > 0)
                {
                    module.AddList(eaNameSpaceCreater.OutputList, module.NameSpace);
                    Node.SortAllNodeList(module.NameSpace, true);
                }

                // 登録
                this.structureEA.Add(module, this.structureEA.Module);
                module = null;
            }
            // The modules are sorted once all of them have been added. The method always returns
            // true; failures surface as exceptions caught in EA_MenuClick.
            Node.SortAllNodeList(this.structureEA.Module, true);
            return true;
        }

        /// <summary>
        /// EA全体の構造を出力する
        /// </summary>
        public bool OutputStructuerEA()
        {
            // Writes the whole structure to the chosen file and passes on the data source's
            // result.
            IStructureDataSource csvDataSource = new CSVStructureDataSource();
            if (csvDataSource.Save(this.outputFileName, this.structureEA))
                return true;

            return false;
        }

        /// <summary>
        /// In class mode the package delimiter is fixed to "." and is not a format string. In
        /// diagram mode both delimiters come from settings, and each is treated as a format string
        /// when it contains "{0}": "{0}::" sets the flag, "/" clears it. Any other type leaves the
        /// static fields unchanged from the previous run.
        /// </summary>
        private void SetDelemiter(CREATENODELIST_TYPE cnlType)
        {
            switch (cnlType)
            {
                case CREATENODELIST_TYPE.CLASS:
                    EANameSpaceCreater._parentDelimiter = defaultDelimiter;
                    EANameSpaceCreater._parentDelimiterFormat = false;
                    break;
                case CREATENODELIST_TYPE.DIAGRAM:
                    // Package
                    EANameSpaceCreater._parentDelimiter = Settings.Default.ENV_SETTING_DIAGRAM_PKGDELIMITER;
                    if (EANameSpaceCreater._parentDelimiter.Contains(delimiterFormatStr))
                        EANameSpaceCreater._parentDelimiterFormat = true;
                    else
                        EANameSpaceCreater._parentDelimiterFormat = false;

                    // Element
                    EADiagramCreater._parentDelimiter = Settings.Default.ENV_SETTING_DIAGRAM_ELMENTDELIMITER;
                    if (EADiagramCreater._parentDelimiter.Contains(delimiterFormatStr))
                        EADiagramCreater._parentDelimiterFormat = true;
                    else
                        EADiagramCreater._parentDelimiterFormat = false;
                    break;
            }


        }

        /// <summary>
        /// Each of the four tags takes its name from settings when its option is enabled and the
        /// empty string when it is disabled.
        /// </summary>
        private void SetTaggedValuesProperty()
        {
            // パッケージ
            if (Settings.Default.ENV_SETTING_UNLOADPACKAGE_ENABLE)
                EANameSpaceCreater._unLoadPackageTag = Settings.Default.ENV_SETTING_UNLOADPACKAGE_TAG;
            else
                EANameSpaceCreater._unLoadPackageTag = String.Empty;

            // サブパッケージ
            if (Settings.Default.ENV_SETTING_UNLOADSUBPACKAGE_ENABLE)
                EANameSpaceCreater._unLoadSubPackageTag = Settings.Default.ENV_SETTING_UNLOADSUBPACKAGE_TAG;
            else
                EANameSpaceCreater._unLoadSubPackageTag = String.Empty;

            // パッケージ配下要素
            if (Settings.Default.ENV_SETTING_UNLOADPACKAGEELEMENT_ENABLE)
                EANameSpaceCreater._unLoadPackageElementTag = Settings.Default.ENV_SETTING_UNLOADPACKAGEELEMENT_TAG;
            else
                EANameSpaceCreater._unLoadPackageElementTag = String.Empty;

            // ディレクトリ
            if (Settings.Default.ENV_SETTING_NONNAMESUBPACKAGE_ENABLE)
                EANameSpaceCreater._nonNameSubPackageTag = Settings.Default.ENV_SETTING_NONNAMESUBPACKAGE_TAG;
            else
                EANameSpaceCreater._nonNameSubPackageTag = String.Empty;
        }

        /// <summary>
        /// テスト
        /// </summary>
        public bool Test()
        {
            // Loads a CSV from outputFileName, which must already be set, and shows the load time
            // in milliseconds. It then sorts the structure and, if a file is chosen, saves it
            // there. It returns true whenever the load succeeded, whether or not the save ran.
            this.structureEA = new Structure();
            Stopwatch storedStopWatch = new Stopwatch();
            storedStopWatch.Start();
            IStructureDataSource csvDataSource = new CSVStructureDataSource();
            LOADRESULT_TYPE ret = csvDataSource.Load(this.outputFileName, true, structureEA,  true, null);
            if (ret == LOADRESULT_TYPE.SUCCESS)
            {
                storedStopWatch.Stop();
                MessageBox.Show(storedStopWatch.ElapsedMilliseconds.ToString());
                this.structureEA.SortAll(true);
                if (SetOutputFileName())
                {
                    OutputStructuerEA();
                }
                return true;
            }
            else
                return false;
        }

        #region class内変数
        /// <summary>
        /// Filled only by SetModulePackage. Because it is never cleared, each run uses a new
        /// OutputController.
        /// </summary>
        private List<EA.Package> modulePackage = new List<EA.Package>();    // モジュールパッケージ
        #endregion

        #region class内定数
        /// <summary>
        /// ファイルフィルタ
        /// </summary>
        public static readonly string outputFileFilter = "CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*";
        /// <summary>
        /// デフォルトのパッケージ出力名称
        /// </summary>
        public static readonly string defaultDelimiter = ".";
        /// <summary>
        /// 出力名称フォーマット文字
        /// </summary>
        public static readonly string delimiterFormatStr = "{0}";
        #endregion
    }
    
    /// <summary>
    /// タグ付き値の型を管理するクラス
    /// </summary>
    internal static class PropertyTypesController
    {
        /// <summary>
        /// AddNew creates a new entry on every call, so callers remove the same tags first. Each
        /// entry is named from settings and labelled and described from resources, and the
        /// collection is refreshed once at the end.
        /// </summary>
        public static void SetPropertyTypes(Repository repository)
        {
            var unloadPkgTag = (PropertyType)repository.PropertyTypes.AddNew(Settings.Default.ENV_SETTING_UNLOADPACKAGE_TAG, Resources.UNLOADPACKAGE_TAG_NAME);
            unloadPkgTag.Detail = Resources.UNLOADPACKAGE_TAG_DESCRIPTION;
            unloadPkgTag.Update();

            var unloadSubPkgTag = (PropertyType)repository.PropertyTypes.AddNew(Settings.Default.ENV_SETTING_UNLOADSUBPACKAGE_TAG, Resources.UNLOADSUBPACKAGE_TAG_NAME);
            unloadSubPkgTag.Detail = Resources.UNLOADSUBPACKAGE_TAG_DESCRIPTION;
            unloadSubPkgTag.Update();

            var unloadNonNamePkgTag = (PropertyType)repository.PropertyTypes.AddNew(Settings.Default.ENV_SETTING_NONNAMESUBPACKAGE_TAG, Resources.NONNAMESUBPACKAGE_TAG_NAME);
            unloadNonNamePkgTag.Detail = Resources.NONNAMESUBPACKAGE_TAG_DESCRIPTION;
            unloadNonNamePkgTag.Update();

            var unloadPkgElementTag = (PropertyType)repository.PropertyTypes.AddNew(Settings.Default.ENV_SETTING_UNLOADPACKAGEELEMENT_TAG, Resources.UNLOADPACKAGEELEMENT_TAG_NAME);
            unloadPkgElementTag.Detail = Resources.UNLOADPACKAGEELEMENT_TAG_DESCRIPTION;
            unloadPkgElementTag.Update();

            repository.PropertyTypes.Refresh();
        }

        /// <summary>
        /// The order is fixed (package, subpackage, unnamed subpackage, package element), and
        /// EqualTagList depends on it. A new list is returned each time, so callers may change it
        /// freely.
        /// </summary>
        public static List<string> GetTagList()
        {
            return new List<string>() {
                Settings.Default.ENV_SETTING_UNLOADPACKAGE_TAG,
                Settings.Default.ENV_SETTING_UNLOADSUBPACKAGE_TAG,
                Settings.Default.ENV_SETTING_NONNAMESUBPACKAGE_TAG,
                Settings.Default.ENV_SETTING_UNLOADPACKAGEELEMENT_TAG
            };
        }

        /// <summary>
        /// The count check settles a length mismatch at once; SequenceEqual then compares the names
        /// position by position with case-sensitive ordinal equality.
        /// </summary>
        public static bool EqualTagList(List<string> tagList)
        {
            var list = GetTagList();
            if (tagList.Count != list.Count)
                return false;

            return tagList.SequenceEqual(list);
        }

        /// <summary>
        /// Deletes the property types registered under the tag names now in settings.
        /// </summary>
        public static void RemovePropertyTypes(Repository repository)
        {
            var tagList = GetTagList();
            RemovePropertyTypes(repository, tagList);
            tagList.Clear();
        }

        /// <summary>
        /// Records the index of each property type whose tag is still in tagsList and removes that
        /// tag from the list, so only the first entry per tag is deleted. For example, with tags
        /// [A, B] and entries A, X, B, A, the recorded indexes are [0, 2], and the A at index 3 is
        /// kept. The caller's list is modified.
        /// </summary>
        public static void RemovePropertyTypes(Repository repository, List<string> tagsList)
        {
            // 削除対象リスト
            List<Int16> deleteList = new List<short>();
            Int16 count = 0;
            foreach (PropertyType prop in repository.PropertyTypes)
            {
                foreach (string tag in tagsList)
                {
                    if (prop.Tag.Equals(tag))
                    {
                        deleteList.Add(count);
                        // The break must follow Remove, because changing a List while it is being
                        // enumerated makes the next iteration throw.
                        tagsList.Remove(tag);
                        break;
                    }
                }
                count++;
            }
            if (deleteList.Count > 0)
            {
                // Deleting from the last index down leaves the earlier indexes in place.
                deleteList.Reverse();
                foreach (Int16 d in deleteList)
                {
                    // The collection is refreshed once after all the deletions instead of after
                    // each one.
                    repository.PropertyTypes.DeleteAt(d, false);
                }
                repository.PropertyTypes.Refresh();
            }
        }
    }
}
