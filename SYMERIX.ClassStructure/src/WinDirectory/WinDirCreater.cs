/*
 * Walks a directory tree and turns it into a flat list of namespace nodes, one per folder that
 * holds matching files, each holding one class per file. WinDirCreater keeps the input object and
 * the growing output list. WinDirNameSpaceCreater handles one folder, then builds a child creator
 * for each non-excluded subfolder and appends the child's list after its own, so the list ends up
 * in preorder. Filters and the path flag live in static fields that every instance reads; the
 * controller sets them beforehand.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace SYMERIX.ClassStructure.WinDirectory
{
    #region 構造体抽象クラス
    /// <summary>
    /// 構造体の抽象クラス
    /// </summary>
    public abstract class WinDirCreater
    {
        #region フィールド
        /// <summary>
        /// Collects the results of this creator and, through AddNodeList, of all its descendants.
        /// </summary>
        protected List<INode> _outputList = new List<INode>();
        /// <summary>
        /// Kept as object; WinDirNameSpaceCreater expects a DirectoryInfo and returns false
        /// otherwise.
        /// </summary>
        protected object _input;
        #endregion

        #region プロパティ

        /// <summary>Node</summary>
        public List<INode> OutputList
        {
            get
            {
                return _outputList;
            }
        }
        #endregion

        #region Creator初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        public WinDirCreater(object data)
        {
            _input = data;
        }
        #endregion

        #region Nodeリスト生成処理
        /// <summary>
        /// Nodeリスト生成
        /// </summary>
        /// <returns></returns>
        public abstract bool CreateNodeList();

        #endregion

        #region Nodeコレクションリスト追加処理
        /// <summary>
        /// NodeリストのListの追加処理
        /// </summary>
        /// <param name="nodeList"></param>
        public void AddNodeList(List<INode> nodeList)
        {
            // Appends in the given order, keeping the child's preorder intact.
            foreach (INode node in nodeList)
            {
                _outputList.Add(node);
            }
        }
        #endregion

    }
    #endregion

    #region WinDirNameSpaceCreator
    public class WinDirNameSpaceCreater : WinDirCreater
    {
        #region フィールド

        public static readonly string _parentDelimiter = ".";
        public static readonly char   _filterDelimiter = '|';
        public static readonly string _rootNameSpaceName = "-";

        /// <summary>
        /// Folders between the module root and this folder's parent; null only for the root
        /// creator.
        /// </summary>
        private List<DirectoryInfo> _parentList;
        public static List<string> _classFilterList = new List<string>();
        public static List<Regex> _classExclusiveList = new List<Regex>();
        public static List<Regex> _folderExclusiveList = new List<Regex>();

        /// <summary>ファイルに相対パスを付けて出力する</summary>
        public static bool _outputFilename = false;
        #endregion

        #region コンストラクタ
        public WinDirNameSpaceCreater(object data, List<DirectoryInfo> parentList)
            :base(data)
        {
            _parentList = parentList;
        }
        #endregion

        #region Nodeリスト生成処理
        /// <summary>
        /// Nodeリスト生成処理
        /// </summary>
        /// <returns></returns>
        public override bool CreateNodeList()
        {
            // A non-DirectoryInfo input yields false with nothing added.
            DirectoryInfo dir = _input as DirectoryInfo;
            if (dir == null)
            {
                return false;
            }

            // ネームスペース作成
            NameSpace ns = new NameSpace();
            ns.Name = GetNameSpaceName(dir.Name);

            // 指定したフィルター条件に合致するファイルを検索し、クラスを作成する
            foreach (string filter in _classFilterList)
            {
                // The same file can match more than one filter, for example "*.cs" and "A*"; it is
                // added for the first matching filter only.
                foreach (FileInfo fi in dir.GetFiles(filter))
                {
                    // 除外条件に合致するファイルの場合は登録しない
                    if (IsExclusiveMatch(fi.Name, _classExclusiveList))
                    {
                        continue;
                    }
                    // Files come from dir.GetFiles(filter), which matches file-system wildcards
                    // within this folder only; subfolders are handled by the recursion below.
                    Class cls = new Class();
                    cls.Name = fi.Name;
                    if (_outputFilename == true)
                    {
                        // With the path flag on, the class's Data holds the file's full path,
                        // formatted and placed after the source-file type prefix.
                        cls.Data = Class._SRCFILENAME_TYPE + string.Format(Class._DATA_FORMAT, fi.FullName);
                    }
                    ns.Add(cls, ns.Class, true);
                }
            }

            // A folder with no matching file adds no namespace, but its subfolders are still
            // scanned and may add their own.
            if (ns.Class.Count == 0)
            {
                ns = null;
            }
            else
            {
                Node.SortAllNodeList(ns.Class, true);
                _outputList.Add(ns);
            }

            // 処理対象ディレクトリの子ディレクトリ処理
            {
                List<DirectoryInfo> chainedParentList = new List<DirectoryInfo>();
                if (_parentList != null)
                {
                    chainedParentList.AddRange(_parentList);
                    chainedParentList.Add(dir);
                }
                foreach (DirectoryInfo childDir in dir.GetDirectories())
                {
                    // 除外条件に合致するディレクトリの場合は登録しない
                    if (IsExclusiveMatch(childDir.Name, _folderExclusiveList))
                    {
                        continue;
                    }
                    // 子工程ネームスペース作成
                    WinDirNameSpaceCreater child = new WinDirNameSpaceCreater(childDir, chainedParentList);

                    // A child returns false only when nothing in its whole subtree was added.
                    if (child.CreateNodeList())
                    {
                        AddNodeList(child.OutputList);
                    }
                    child = null;
                }
            }
            //Contaimentの要素がない時Flase
            if (_outputList.Count == 0)
            {
                // False means neither this folder nor any descendant produced a namespace.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 名前空間名称を取得
        /// </summary>
        /// <param name="pkName"></param>
        /// <returns></returns>
        public string GetNameSpaceName(string pkName)
        {
            if (_parentList == null)
            {
                // Only the root creator gets the fixed name "-".
                return _rootNameSpaceName;
            }
            string name = string.Empty;
            foreach (DirectoryInfo parentDir in _parentList)
            {
                // Each ancestor name is followed by the delimiter, and the folder's own name
                // closes the result; for example, parents [src, util] and "io" give "src.util.io".
                name += parentDir.Name;
                name += _parentDelimiter;
            }
            name += pkName;
            return name;
        }
        #endregion

        #region 除外判定
        /// <summary>
        /// 除外判定処理
        /// </summary>
        /// <param name="name"></param>
        /// <param name="regList"></param>
        /// <returns></returns>
        static bool IsExclusiveMatch(string name, List<Regex> regList)
        {
            // Stops at the first matching pattern; an empty list never excludes anything.
            bool isMatch = false;
            foreach (Regex reg in regList)
            {
                if (reg.IsMatch(name))
                {
                    isMatch = true;
                    break;
                }
            }
            return isMatch;
        }
        #endregion
    }
    #endregion
}
