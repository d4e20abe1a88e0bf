using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Microsoft.VisualBasic.FileIO;
using System.Windows.Forms;

namespace SYMERIX.ClassStructure
{
    /// <summary>
    /// 構造情報のノードクラス
    /// </summary>
	public class Node : INode, IComparable
	{
        #region メンバー宣言

        /// <summary>
        /// ノードの名前
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// ステレオタイプ
        /// </summary>
        private string _stereotype = string.Empty;
        /// <summary>
        /// アクセス
        /// </summary>
        private string _access = string.Empty;
        /// <summary>
        /// 分類子の種別(データ型・戻り値)
        /// </summary>
        private string _data = string.Empty;
        /// <summary>
        /// 親ノード情報
        /// </summary>
        private INode _parent = null;
        /// <summary>
        /// 任意格納情報
        /// </summary>
        private object _tagobject = null;
        /// <summary>
        /// スレッド実行時の共通オブジェクト
        /// </summary>
        private object _threadSync = new object();
        #endregion

        #region プロパティメソッド

        /// <summary>
        /// ノードの名前
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// ステレオタイプ
        /// </summary>
        public string Sterotype
        {
            get { return _stereotype; }
            set { _stereotype = value; }
        }
        /// <summary>
        /// アクセス
        /// </summary>
        public string Access
        {
            get { return _access; }
            set { _access = value; }
        }
        /// <summary>
        /// 分類子の種別(データ型・戻り値)
        /// </summary>
        public string Data
        {
            get { return _data; }
            set { _data = value; }
        }
        /// <summary>
        /// 任意格納情報
        /// </summary>
        public object Tagobject
        {
            get { return _tagobject; }
            set { _tagobject = value; }
        }
        /// <summary>
        /// 親ノード情報
        /// </summary>
        public INode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// スレッド実行時の共通オブジェクト
        /// </summary>
        public object ThreadSync
        {
            get { return _threadSync; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Node()
		{
		}
        #endregion

        #region メソッド

        /// <summary>
        /// CSV出力対象となる項目を数えます。
        /// </summary>
        /// <param name="bNewNodeCount">New用ノードを含めるか</param>
        /// <param name="eachCountNum">属性数、操作数を格納する配列</param>
        /// <returns></returns>
        public virtual long CountNode(bool bNewNodeCount, long[] eachCountNum)
        {
            return 1;
        }

        /// <summary>
        /// 子ノードから情報を設定します。
        /// </summary>
        /// <param name="node">CSVを出力するノード</param>
        /// <returns>結果</returns>
        public virtual bool SetNodeProperty(INode node, SetProperty sp)
        {
            // Each flag in sp copies one field. Data is never copied here, and subclasses copy
            // their own flags without checking sp.
            if (sp._name)
            {
                _name = node.Name;
            }
            if (sp._stereotype)
            {
                _stereotype = node.Sterotype;
            }
            if (sp._access)
            {
                _access = node.Access;
            }
            if (sp._tagobject)
            {
                _tagobject = node.Tagobject;
            }
            if (sp._parent)
            {
                _parent = node.Parent;
            }
            return true;
        }

        /// <summary>
        /// SortedListにノードを追加し、親ノードをセットします。
        /// </summary>
        /// <param name="node">追加ノード</param>
        /// <param name="src">追加先SortedList</param>
        public void Add(INode node, SortedList<string, List<INode>> src)
        {
            Add(node, src, NodeListSortKeyType.stereotype, false);
        }

        /// <summary>
        /// SortedListにノードを追加し、親ノードをセットします。
        /// </summary>
        /// <param name="node">追加ノード</param>
        /// <param name="src">追加先SortedList</param>
        /// <param name="bExistCheck">既存onazi-名前追加禁止か</param>
        public void Add(INode node, SortedList<string, List<INode>> src, bool bExistCheck)
        {
            Add(node, src, NodeListSortKeyType.stereotype, bExistCheck);
        }

        /// <summary>
        /// SortedListにノードを追加し、親ノードをセットします。
        /// </summary>
        /// <param name="node">追加ノード</param>
        /// <param name="src">追加先SortedList</param>
        /// <param name="keyType">sortキーの設定</param>
        public void Add(INode node, SortedList<string, List<INode>> src, NodeListSortKeyType keyType)
        {
            Add(node, src, keyType, false);
        }

        /// <summary>
        /// SortedListにノードを追加し、親ノードをセットします。
        /// </summary>
        /// <param name="node">追加ノード</param>
        /// <param name="src">追加先SortedList</param>
        /// <param name="keyType">sortキーの設定</param>
        /// <param name="bExistCheck">既存onazi-名前追加禁止か</param>
        public void Add(INode node, SortedList<string, List<INode>> src, NodeListSortKeyType keyType, bool bExistCheck)
        {
            // A null node is ignored. Otherwise the node's Parent is always changed to this node,
            // even when the duplicate-name check does not add it.
            if (node != null)
            {
                string key = string.Empty;
                switch (keyType)
                {
                    case NodeListSortKeyType.stereotype:
                        key = node.Sterotype;
                        break;
                    case NodeListSortKeyType.access:
                        key = node.Access;
                        break;
                    case NodeListSortKeyType.none:
                        key = string.Empty;
                        break;
                }
                List<INode> nodeList;
                // Nodes are grouped in lists per key. With keyType none every node goes into one
                // list under the empty-string key.
                if (src.TryGetValue(key, out nodeList))
                {
                    // With bExistCheck, a node whose Name matches one already in the same key's
                    // list is not added. Matching names under other keys are not checked.
                    if (bExistCheck)
                    {
                        INode checkNode = nodeList.Find(delegate(INode ln)
                        {
                            return ln.Name == node.Name;
                        });
                        if (checkNode == null)
                        {
                            nodeList.Add(node);
                        }
                    }
                    else
                    {
                        nodeList.Add(node);
                    }
                }
                else
                {
                    nodeList = new List<INode>();
                    nodeList.Add(node);
                    src.Add(key, nodeList);
                }
                node.Parent = this;
            }
        }

        /// <summary>
        /// SortedListにノードリストを追加し、親ノードをセットします。
        /// </summary>
        /// <param name="nodeList">追加ノードリスト</param>
        /// <param name="src">追加先SortedList</param>
        public void AddList(List<INode> nodeList, SortedList<string, List<INode>> src)
        {
            AddList(nodeList, src, NodeListSortKeyType.stereotype, false);
        }

        /// <summary>
        /// SortedListにノードリストを追加し、親ノードをセットします。
        /// </summary>
        /// <param name="nodeList">追加ノードリスト</param>
        /// <param name="src">追加先SortedList</param>
        /// <param name="bExistCheck">既存onazi-名前追加禁止か</param>
        public void AddList(List<INode> nodeList, SortedList<string, List<INode>> src, bool bExistCheck)
        {
            AddList(nodeList, src, NodeListSortKeyType.stereotype, bExistCheck);
        }

        /// <summary>
        /// SortedListにノードリストを追加し、親ノードをセットします。
        /// </summary>
        /// <param name="nodeList">追加ノードリスト</param>
        /// <param name="src">追加先SortedList</param>
        /// <param name="keyType">sortキーの設定</param>
        public void AddList(List<INode> nodeList, SortedList<string, List<INode>> src, NodeListSortKeyType keyType)
        {
            AddList(nodeList, src, keyType, false);
        }

        /// <summary>
        /// SortedListにノードリストを追加し、親ノードをセットします。
        /// </summary>
        /// <param name="nodeList">追加ノードリスト</param>
        /// <param name="src">追加先SortedList</param>
        /// <param name="keyType">sortキーの設定</param>
        /// <param name="bExistCheck">既存onazi-名前追加禁止か</param>
        public void AddList(List<INode> nodeList, SortedList<string, List<INode>> src, NodeListSortKeyType keyType, bool bExistCheck)
        {
            if (nodeList != null)
            {
                foreach (INode eachNode in nodeList)
                {
                    Add(eachNode, src, keyType, bExistCheck);
                }
            }
        }

        #region static method

        /// <summary>
        /// NodeListのなかの全てのノードリストを整列
        /// </summary>
        /// <param name="src"></param>
        /// <param name="bAscending"></param>
        public static void SortAllNodeList(SortedList<string, List<INode>> src, bool bAscending)
        {
            foreach (List<INode> eachNodeList in src.Values)
            {
                // Sorts with Node.CompareTo by name. Descending order comes from reversing the
                // ascending result, so nodes with equal names also end up in reverse order.
                eachNodeList.Sort();
                if (!bAscending)
                {
                    eachNodeList.Reverse();
                }
            }
        }

        /// <summary>
        /// NodeListのなかにノードが存在するか
        /// </summary>
        /// <param name="src"></param>
        public static bool IsExistNode(SortedList<string, List<INode>> src)
        {
            foreach (List<INode> eachNodeList in src.Values)
            {
                // True as soon as any key holds at least one node. Keys with empty lists do not
                // count.
                if (eachNodeList.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #endregion

        #region IComparable メンバ

        /// <summary>
        /// Empty or null names sort before non-empty ones, and two empty names compare equal.
        /// Passing something that is not a Node makes compareNode null and throws on the Name read.
        /// </summary>
        public int CompareTo(object obj)
        {
            Node compareNode = obj as Node;

            string myName = this.Name;
            string compareName = compareNode.Name;

            if (string.IsNullOrEmpty(myName) && string.IsNullOrEmpty(compareName)) 
            {
                return 0;
            }
            else if(!string.IsNullOrEmpty(myName) && string.IsNullOrEmpty(compareName))
            {
                return 1;
            }
            else if (string.IsNullOrEmpty(myName) && !string.IsNullOrEmpty(compareName))
            {
                return -1;
            }
            // Non-empty names use culture-sensitive string comparison.
            return myName.CompareTo(compareName);
        }

        #endregion
    }

    /// <summary>
    /// 属性クラスのノード
    /// </summary>
    public class Attribute : Node
    {
        #region 定数
        /// <summary>
        /// シリアライズ時の属性リストのindex（オプション）
        /// </summary>
        public const short _INDEX = 3;
        /// <summary>
        /// GUID作成時の属性情報の種別
        /// </summary>
        public const string _GUID_TYPE = "a";
        #endregion

        #region public static member
        /// <summary>
        /// 属性情報をカウントするか
        /// </summary>
        public static bool _Countable = true;
        #endregion

        #region メンバー宣言

        /// <summary>
        /// static属性かどうか
        /// </summary>
        private bool _isStatic;

        #endregion

        #region プロパティメソッド

        /// <summary>
        /// static属性かどうか
        /// </summary>
        public bool IsStatic
        {
            get { return _isStatic; }
            set { _isStatic = value; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Attribute()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// CSV出力対象となる項目を数えます。
        /// </summary>
        /// <param name="bNewNodeCount">New用ノードを含めるか</param>
        /// <param name="eachCountNum">属性数、操作数を格納する配列</param>
        /// <returns></returns>
        public override long CountNode(bool bNewNodeCount, long[] eachCountNum)
        {
            if (_Countable)
            {
                // Counts into its slot only when the array is long enough, so a short or null
                // array is allowed.
                if (eachCountNum != null && eachCountNum.Length > Attribute._INDEX)
                {
                    eachCountNum[Attribute._INDEX]++;
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 子ノードから情報を設定します。
        /// </summary>
        /// <param name="node">CSVを出力するノード</param>
        /// <returns>結果</returns>
        public override bool SetNodeProperty(INode node, SetProperty sp)
        {
            Attribute attrNode = node as Attribute;
            if (attrNode == null)
            {
                return false;
            }
            if (!base.SetNodeProperty(node, sp))
            {
                return false;
            }
            _isStatic = attrNode.IsStatic;
            return true;
        }

        #endregion
    }

    /// <summary>
    /// クラスクラスのノード
    /// </summary>
    public class Class : Node
    {
        #region 定数
        /// <summary>
        /// シリアライズ時のクラスリストのindex（必須）
        /// </summary>
        public const short _INDEX = 2;
        /// <summary>
        /// ステレオタイプのインターフェース文字列
        /// </summary>
        public const string INTERFACE_STEREOTYPE = "Interface";
        /// <summary>
        /// ステレオタイプの構造体文字列
        /// </summary>
        public const string STRUCT_STEREOTYPE = "Struct";
        /// <summary>
        /// ステレオタイプの列挙型文字列
        /// </summary>
        public const string ENUM_STEREOTYPE = "Enumeration";
        /// <summary>
        /// ステレオタイプのUnion型文字列
        /// </summary>
        public const string UNION_STEREOTYPE = "Union";
        /// <summary>
        /// GUID作成時のクラス情報の種別
        /// </summary>
        public const string _GUID_CLASS_TYPE = "e";
        /// <summary>
        /// GUID作成時のダイアグラム情報の種別
        /// </summary>
        public const string _GUID_DIAGRAM_TYPE = "d";
        /// <summary>
        /// GUIDの出力する際の文字列の形式
        /// </summary>
        public const string _DATA_FORMAT = "{{{0}}}";
        /// <summary>
        /// GUID作成時のソースファイル上のパスの種別
        /// </summary>
        public const string _SRCFILENAME_TYPE = "f";
        #endregion

        #region public static member
        /// <summary>
        /// クラス情報をカウントするか
        /// </summary>
        public static bool _Countable = true;
        /// <summary>
        /// 構造体情報を除くクラス情報をカウントするか
        /// </summary>
        public static bool _CountableStructNewOperation = true;
        /// <summary>
        /// カウント対象外でも存在する場合に1件としてカウントするか
        /// </summary>
        public static bool _CountableExist = true;
        #endregion

        #region メンバー宣言

        /// <summary>
        /// 抽象クラスかどうか
        /// </summary>
        private bool _isAbstract = false;
        /// <summary>
        /// 属性リスト
        /// </summary>
        private SortedList<string, List<INode>> _attrbute = new SortedList<string, List<INode>>(new SterotypeComparer());
        /// <summary>
        /// 操作リスト
        /// </summary>
        private SortedList<string, List<INode>> _operation = new SortedList<string, List<INode>>(new SterotypeComparer());

        #endregion

        #region プロパティメソッド
        /// <summary>
        /// 属性リスト
        /// </summary>
        public SortedList<string, List<INode>> Attrbute
        {
            get { return _attrbute; }
        }
        /// <summary>
        /// 操作リスト
        /// </summary>
        public SortedList<string, List<INode>> Operation
        {
            get { return _operation; }
        }

        /// <summary>
        /// 抽象クラスかどうか
        /// </summary>
        public bool IsAbstract
        {
            get { return _isAbstract; }
            set { _isAbstract = value; }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Class()
        {
        }
        
        #endregion

        #region メソッド

        /// <summary>
        /// リストなかにあるものを全部整列
        /// </summary>
        /// <param name="bAscending"></param>
        public void SortAll(bool bAscending)
        {
            Node.SortAllNodeList(Attrbute, bAscending);
            Node.SortAllNodeList(Operation, bAscending);
        }

        /// <summary>
        /// CSV出力対象となる項目を数えます。
        /// </summary>
        /// <param name="bNewNodeCount">New用ノードを含めるか</param>
        /// <param name="eachCountNum">属性数、操作数を格納する配列</param>
        /// <returns></returns>
        public override long CountNode(bool bNewNodeCount, long[] eachCountNum)
        {
            if(!_Countable)
            {
                return 0;
            }
            // The total starts at 1 for the class itself.
            long returnNodeCount = 1;
            long attrNodeCount = 0;
            long operNodeCount = 0;

            if(Attribute._Countable)
            {
                foreach(KeyValuePair<string, List<INode>> attrList in _attrbute)
                {
                    returnNodeCount += attrList.Value.Count;
                    attrNodeCount += attrList.Value.Count;
                }
            }
            else if(_CountableExist && IsExistNode(_attrbute))
            {
                returnNodeCount++;
                attrNodeCount++;
            }

            // ダイアグラム追加情報のためにNew用ノードを追加するかどうか
            if (bNewNodeCount)
            {
                returnNodeCount++;
                attrNodeCount++;
            }

            if(SYMERIX.ClassStructure.Operation._Countable)
            {
                foreach (KeyValuePair<string, List<INode>> operList in _operation)
                {
                    returnNodeCount += operList.Value.Count;
                    operNodeCount += operList.Value.Count;
                }
            }
            else if (_CountableExist && IsExistNode(_operation))
            {
                returnNodeCount++;
                operNodeCount++;
            }

            // ダイアグラム追加情報のためにNew用ノードを追加するかどうか
            if (bNewNodeCount)
            {
                // ステレオタイプメンバーか判定
                bool bStreotypeMamber = true;

                // ステレオタイプが列挙型かチェックする
                if (Sterotype.IndexOf(Class.ENUM_STEREOTYPE, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    // 列挙型の場合はOperation情報が存在しないので、NEW用ノードの作成をしない
                    bStreotypeMamber = false;
                }
                // ステレオタイプがUnion型かチェックする
                else if (Sterotype.IndexOf(Class.UNION_STEREOTYPE, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    // Union型の場合はOperation情報が存在しないので、NEW用ノードの作成をしない
                    bStreotypeMamber = false;
                }
                else if (Sterotype.IndexOf(Class.STRUCT_STEREOTYPE, StringComparison.CurrentCultureIgnoreCase) >= 0 && !_CountableStructNewOperation)
                {
                    // 構造体情報で且つ、クラス情報のCSV出力対象から構造体情報が除外されている場合
                    // 構造体のOperation情報が存在しないので、NEW用ノードの作成をしない
                    bStreotypeMamber = false;
                }

                // ステレオタイプメンバーの場合のみNew用ノードのプロパティを設定する
                if (bStreotypeMamber)
                {
                    // One extra operation row, only for classes that can hold operations.
                    returnNodeCount++;
                    operNodeCount++;
                }
            }

            // The class slot goes up by one and the attribute and operation slots by the same
            // amounts added to the return value, so the slot sum matches the total minus classes.
            if (eachCountNum != null)
            {
                if (eachCountNum.Length > Class._INDEX)
                {
                    eachCountNum[Class._INDEX]++;
                }

                if (eachCountNum.Length > Attribute._INDEX)
                {
                    eachCountNum[Attribute._INDEX] += attrNodeCount;
                }
                if (eachCountNum.Length > SYMERIX.ClassStructure.Operation._INDEX)
                {
                    eachCountNum[SYMERIX.ClassStructure.Operation._INDEX] += operNodeCount;
                }
            }

            return returnNodeCount;

        }

        /// <summary>
        /// 子ノードから情報を設定します。
        /// </summary>
        /// <param name="node">CSVを出力するノード</param>
        /// <returns>結果</returns>
        public override bool SetNodeProperty(INode node, SetProperty sp)
        {
            Class clNode = node as Class;
            if (clNode == null)
            {
                return false;
            }
            if (!base.SetNodeProperty(node, sp))
            {
                return false;
            }
            _isAbstract = clNode.IsAbstract;

            return true;
        }
        #endregion
    }

    public class Class1
    {
        public Class1()
        {
        }
    }
}


namespace SYMERIX.ClassStructure.CSV
{
    /// <summary>
    /// CSVノードのクラス
    /// </summary>
    public abstract class CSVNode : ICSVNode
    {
        #region メンバー宣言
        /// <summary>
        /// 項目リスト
        /// </summary>
        protected List<string> _itemList = new List<string>();
        /// <summary>
        /// アイテムリスト作成可能対象のノード
        /// </summary>
        protected INode _node = null;
        #endregion

        #region プロパティメソッド
        /// <summary>
        /// 項目リスト
        /// </summary>
        public List<string> ItemList
        {
            get { return _itemList; }
        }

        /// <summary>
        /// アイテムリスト作成可能対象のノード
        /// </summary>
        public INode Node
        {
            get { return _node; }
        }
        #endregion

        #region コンストラクタ

        public CSVNode(INode node)
        {
            _node = node;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ノードをもとにリスト化に必要な情報を作成する
        /// 必要に合わせてオーバーライドしてください
        /// </summary>
        /// <returns></returns>
        public abstract bool CreateItemList();
        #endregion
    }

    /// <summary>
    /// CSV属性頂点アイテムクラス
    /// </summary>
    public class CSVAttribute : CSVNode
    {
        #region メンバー宣言
        #endregion

        #region プロパティメソッド
        #endregion

        #region コンストラクタ

        public CSVAttribute(INode node)
            : base(node)
        {
        }
        #endregion

        #region メソッド

        /// <summary>
        /// ノードをもとにリスト化に必要な情報を作成する
        /// 必要に合わせてオーバーライドしてください
        /// </summary>
        /// <returns></returns>
        public override bool CreateItemList()
        {
            // The tree must be exactly module, namespace, class, attribute. A missing parent at
            // any level throws.
            INode classNode = _node.Parent;
            INode nsNode = classNode.Parent;
            INode moduleNode = nsNode.Parent;

            Attribute attr = _node as Attribute;
            
            string option = null;

            if (attr.IsStatic)
            {
                option = CSVFormat.STATIC_STRING;
            }
            else
            {
                option = "";
            }

            // Column order must match the load-side CSVFormat indices: the NON column first and
            // empty, then type option, stereotype, module, namespace, class, attribute, the
            // operation column empty, and data.
            _itemList.Add("");
            _itemList.Add(option);
            _itemList.Add(_node.Sterotype);
            _itemList.Add(moduleNode.Name);
            _itemList.Add(nsNode.Name);
            _itemList.Add(classNode.Name);
            _itemList.Add(_node.Name);
            _itemList.Add("");
            _itemList.Add(_node.Data);

            return true;
        }

        #endregion
    }

    /// <summary>
    /// CSVクラス頂点アイテムクラス
    /// </summary>
    public class CSVClass : CSVNode
    {
        #region メンバー宣言
        #endregion

        #region プロパティメソッド
        #endregion

        #region コンストラクタ

        public CSVClass(INode node)
            : base(node)
        {
        }
        #endregion

        #region メソッド

        /// <summary>
        /// ノードをもとにリスト化に必要な情報を作成する
        /// 必要に合わせてオーバーライドしてください
        /// </summary>
        /// <returns></returns>
        public override bool CreateItemList()
        {
            INode nsNode = _node.Parent;
            INode moduleNode = nsNode.Parent;

            Class cl = _node as Class;

            string option = null;

            if (cl.IsAbstract)
            {
                option = CSVFormat.ABSTRACT_STRING;
            }
            else
            {
                option = "";
            }

            // The same column layout as attribute rows, with the attribute and operation columns
            // left empty so the row passes the class-row check when it is loaded again.
            _itemList.Add("");
            _itemList.Add(option);
            _itemList.Add(_node.Sterotype);
            _itemList.Add(moduleNode.Name);
            _itemList.Add(nsNode.Name);
            _itemList.Add(_node.Name);
            _itemList.Add("");
            _itemList.Add("");
            _itemList.Add(_node.Data);

            return true;
        }

        #endregion
    }
    
    /// <summary>
    /// CSVアイテムのクラス作成クラス
    /// </summary>
    public class CSVItemClassCreater
    {
        #region メンバー宣言
        #endregion

        #region プロパティメソッド
        #endregion

        #region コンストラクタ
        #endregion

        #region メソッド
        /// <summary>
        /// ノードからCSVノードを作成する
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static ICSVNode CreateNode(INode node)
        {
            if (node == null)
            {
                return null;
            }
            CSVNode csvNode = null;

            // Order matters only if a type derives from another listed type. Unknown node types
            // return null without building an item list.
            if (node is Module)
            {
                csvNode = new CSVModule(node);
            }
            else if (node is NameSpace)
            {
                csvNode = new CSVNameSpace(node);
            }
            else if (node is Class)
            {
                csvNode = new CSVClass(node);
            }
            else if (node is Attribute)
            {
                csvNode = new CSVAttribute(node);
            }
            else if (node is Operation)
            {
                csvNode = new CSVOperation(node);
            }
            else
            {
                return csvNode;
            }
            csvNode.CreateItemList();
            return csvNode;
        }
        #endregion
    }
}

namespace SYMERIX.ClassStructure.CSV
{
    /// <summary>
    /// スレッド処理のためのクラス
    /// </summary>
    public abstract class CSVLoadThread
    {
        #region delegate
        /// <summary>
        /// 非同期メソッド宣言
        /// </summary>
        /// <returns></returns>
        public delegate bool CreateNodeListAsyncDelegate();
        #endregion

        #region メンバー宣言
        /// <summary>
        /// スレッド実行時のスレッド終了イベント
        /// </summary>
        public static ManualResetEvent _threadEndEvent = null;
        /// <summary>
        /// スレッドの実行数
        /// </summary>
        public static int _threadNum = 0;
        /// <summary>
        /// 発生したエラー行のリスト
        /// </summary>
        public static List<int> _allErrorLineList = new List<int>();
        /// <summary>
        /// UI上でスレッド処理をした場合のスレッド実行時のスレッド実行数のカウント値反映のための共通オブジェクト
        /// </summary>
        public static object _threadNumSync = new object();
        /// <summary>
        /// 親ノード
        /// </summary>
        protected INode _parentNode = null;
        /// <summary>
        /// 子ノードリスト
        /// </summary>
        protected List<INode> _outputNodeList = new List<INode>();
        /// <summary>
        /// エラー行
        /// </summary>
        protected List<int> _errorLineList = new List<int>();
        /// <summary>
        /// CSV行情報リスト
        /// </summary>
        protected List<CSVLoadLineItem> _inputLineList = new List<CSVLoadLineItem>();
        /// <summary>
        /// スレッド処理実行をするかどうか
        /// </summary>
        protected bool _threadOn = false;
        /// <summary>
        /// Add時にステレオタイプで並べるかどうか
        /// falseならAdd時にステレオタイプでソートしない
        /// </summary>
        public static bool _sortStereotype = true;
        #endregion

        #region プロパティメソッド

        /// <summary>
        /// 出力ノード
        /// </summary>
        public List<INode> OutputNodeList
        {
            get { return _outputNodeList; }
        }

        /// <summary>
        /// 親ノード
        /// </summary>
        public INode ParentNode
        {
            get { return _parentNode; }
        }

        /// <summary>
        /// エラー行リスト
        /// </summary>
        public List<int> ErrorLineList
        {
            get { return _errorLineList; }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inputLineList"></param>
        /// <param name="parentNode"></param>
        public CSVLoadThread(List<CSVLoadLineItem> inputLineList, INode parentNode)
        {
            _parentNode = parentNode;
            // Copies the rows into its own list, so the caller can clear its list right after
            // handing it over, as the loaders do.
            _inputLineList.AddRange(inputLineList);    
        }

        #endregion

        #region メソッド
        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <param name="threadOn">Async処理するか</param>
        /// <returns></returns>
        public abstract bool CreateNodeList(bool threadOn);

        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <returns></returns>
        public abstract bool CreateNodeListThread();

        /// <summary>
        /// 非同期スレッドから呼び戻されるメソッド
        /// </summary>
        /// <param name="ar"></param>
        /// <returns></returns>
        public abstract void CallbackMethod(IAsyncResult ar);
        
        #endregion
    }

    /// <summary>
    /// 属性情報をスレッドで処理するクラス
    /// </summary>
    public class CSVLoadAttributeThread : CSVLoadThread
    {
        #region メンバー宣言
        #endregion

        #region プロパティメソッド
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inputLineList"></param>
        /// <param name="parentNode"></param>
        public CSVLoadAttributeThread(List<CSVLoadLineItem> inputLineList, INode parentNode)
            : base(inputLineList, parentNode)
        {

        }

        #endregion

        #region メソッド

        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <param name="threadOn">Async処理するか</param>
        /// <returns></returns>
        public override bool CreateNodeList(bool threadOn)
        {
            _threadOn = threadOn;

            // Incremented before any work starts, so the end event cannot fire between starting
            // this worker and finishing it. The callback always decrements it again.
            Interlocked.Increment(ref CSVLoadThread._threadNum);

            // In synchronous mode the callback runs the work inline on the caller's thread, so the
            // count goes up and comes back down within this call.
            if (!_threadOn)
            {
                CallbackMethod(null);
                return true;
            }

            CSVLoadThread.CreateNodeListAsyncDelegate deli = new CSVLoadThread.CreateNodeListAsyncDelegate(CreateNodeListThread);
            // The delegate is passed as the async state so the callback can call EndInvoke on it
            // and get the result.
            deli.BeginInvoke(new System.AsyncCallback(CallbackMethod), deli);

            return true;
        }

        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <returns></returns>
        public override bool CreateNodeListThread()
        {
            foreach (CSVLoadLineItem eachLoadLine in _inputLineList)
            {
                // Only rows with an empty NON_INDEX column become attributes; other rows are
                // dropped without an error.
                if (string.IsNullOrEmpty(eachLoadLine.Datas[CSVFormat.NON_INDEX]))
                {
                    Attribute attr = new Attribute();
                    attr.Name = eachLoadLine.Datas[CSVFormat.ATTRIBUTE_INDEX];
                    attr.Sterotype = eachLoadLine.Datas[CSVFormat.STEREOTYPE_INDEX];
                    string opStr = eachLoadLine.Datas[CSVFormat.TYPE_INDEX];
                    if (opStr.Contains(CSVFormat.STATIC_STRING))
                    {
                        attr.IsStatic = true;
                    }
                    // Rows one column short of the header have no data column, so Data keeps its
                    // empty default.
                    if(eachLoadLine.Datas.Length == CSVFormat._header_colums.Count)
                    {
                        attr.Data = eachLoadLine.Datas[CSVFormat.DATA_INDEX];
                    }
                    _outputNodeList.Add(attr);
                }
            }
            return true;
        }

        /// <summary>
        /// 非同期スレッドから呼び戻されるメソッド
        /// </summary>
        /// <param name="ar"></param>
        /// <returns></returns>
        public override void CallbackMethod(IAsyncResult ar)
        {
            bool returnValue;

            if (!_threadOn)
            {
                returnValue = CreateNodeListThread();
            }
            else
            {
                CSVLoadThread.CreateNodeListAsyncDelegate deli = (CSVLoadThread.CreateNodeListAsyncDelegate)ar.AsyncState;
                returnValue = deli.EndInvoke(ar);
            }

            // Attributes are always attached to a Class parent; the lock on the parent's
            // ThreadSync keeps two workers from changing the same SortedList at the same time.
            Class clsNode = this._parentNode as Class;
            lock (clsNode.ThreadSync)
            {
                NodeListSortKeyType keyType = NodeListSortKeyType.stereotype;
                if(!CSVLoadThread._sortStereotype)
                {
                    keyType = NodeListSortKeyType.none;
                }
                clsNode.AddList(_outputNodeList, clsNode.Attrbute, keyType);
            }
            // The error-line merge, the decrement and the zero check share one lock, so exactly
            // one callback sees the count reach zero and sets the event.
            lock (CSVLoadThread._threadNumSync)
            {
                // This worker's error lines reach the shared list only when its work reported
                // failure.
                if (!returnValue)
                {
                    CSVLoadThread._allErrorLineList.AddRange(_errorLineList);
                }
                if (Interlocked.Decrement(ref CSVLoadThread._threadNum) == 0)
                {
                    CSVLoadThread._threadEndEvent.Set();
                }
            }
        }

        /// <summary>
        /// 行情報から属性情報をチェックします
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool CheckLineFormat(string[] datas)
        {
            // Two row widths are accepted: the full header width, or one fewer when the data
            // column is missing. For example, with a 10-column header, rows of 10 or 9 fields
            // pass.
            if (datas.Length == CSVFormat._header_colums.Count || datas.Length == CSVFormat._header_colums.Count - 1)
            {
                if (!string.IsNullOrEmpty(datas[CSVFormat.MODULE_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.NAMESPACE_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.CLASS_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.ATTRIBUTE_INDEX])
                    && string.IsNullOrEmpty(datas[CSVFormat.OPERATION_INDEX])
                    )
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// クラス情報をスレッドで処理するクラス
    /// </summary>
    public class CSVLoadClassThread : CSVLoadThread
    {
        #region メンバー宣言

        #endregion

        #region プロパティメソッド

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inputLineList"></param>
        /// <param name="parentNode"></param>
        public CSVLoadClassThread(List<CSVLoadLineItem> inputLineList, INode parentNode)
            : base(inputLineList, parentNode)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <param name="threadOn">Async処理するか</param>
        /// <returns></returns>
        public override bool CreateNodeList(bool threadOn)
        {
            // This override never assigns _threadOn from threadOn, so the field keeps its false
            // default and the work always runs synchronously in the callback.
            Interlocked.Increment(ref CSVLoadThread._threadNum);

            if (!_threadOn)
            {
                CallbackMethod(null);
                return true;
            }

            CSVLoadThread.CreateNodeListAsyncDelegate deli = new CSVLoadThread.CreateNodeListAsyncDelegate(CreateNodeListThread);
            deli.BeginInvoke(new System.AsyncCallback(CallbackMethod), deli);

            return true;
        }

        /// <summary>
        /// 構造物からノードの作成作業を行います
        /// </summary>
        /// <returns></returns>
        public override bool CreateNodeListThread()
        {
            Class cls = null;
            bool IsCreateError = false;
            bool bAttributeMode = false;
            bool bOperationMode = false;
            bool IsContinueAttrOper = false;
            List<CSVLoadLineItem> inputAttrOperLineList = new List<CSVLoadLineItem>();


            foreach (CSVLoadLineItem eachLoadLine in _inputLineList)
            {
                // クラスの行があるかチェック
                if (cls == null)
                {
                    // クラス作成
                    cls = new Class();
                    cls.Name = eachLoadLine.Datas[CSVFormat.CLASS_INDEX];
                    cls.Sterotype = eachLoadLine.Datas[CSVFormat.STEREOTYPE_INDEX];
                    string opStr = eachLoadLine.Datas[CSVFormat.TYPE_INDEX];
                    if (opStr.Contains(CSVFormat.ABSTRACT_STRING))
                    {
                        cls.IsAbstract = true;
                    }
                    if (eachLoadLine.Datas.Length == CSVFormat._header_colums.Count)
                    {
                        cls.Data = eachLoadLine.Datas[CSVFormat.DATA_INDEX];
                    }

                    this._outputNodeList.Add(cls);
                }
                else
                {
                    // 一度読み込んだ属性か操作の行であるかどうか
                    if (!IsContinueAttrOper)
                    {
                        bAttributeMode = CSVLoadAttributeThread.CheckLineFormat(eachLoadLine.Datas);
                        // 属性の行チェック
                        if (bAttributeMode)
                        {
                            bOperationMode = false;

                        }
                        else
                        {
                            // 操作の行チェック
                            bOperationMode = CSVLoadOperationThread.CheckLineFormat(eachLoadLine.Datas);
                        }

                        // A row that is neither an attribute nor an operation is recorded as an
                        // error. The mode flags stay false, so the next row starts the check
                        // again.
                        if (!bAttributeMode && !bOperationMode)
                        {
                            this._errorLineList.Add(eachLoadLine.Line);
                            IsCreateError = true;
                        }
                        else
                        {
                            // IDチェック
                            if (!string.IsNullOrEmpty(eachLoadLine.Datas[CSVFormat.NON_INDEX]))
                            {
                                IsCreateError = true;
                            }
                            else
                            {
                                IsCreateError = false;
                            }
                            IsContinueAttrOper = true;
                        }
                        inputAttrOperLineList.Clear();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(eachLoadLine.Datas[CSVFormat.NON_INDEX]))
                        {
                            IsCreateError = true;
                        }
                        bool bNextRead = false;
                        if(bAttributeMode)
                        {
                            bNextRead =  CSVLoadAttributeThread.CheckLineFormat(eachLoadLine.Datas);
                        }
                        else
                        {
                            bNextRead = CSVLoadOperationThread.CheckLineFormat(eachLoadLine.Datas);
                        }

                        // 属性か操作とかクラス以外の行であるかどうかチェック
                        if (!bNextRead)
                        {
                            //　ダイアグラムに設定する属性情報であるかどうかチェック
                            if (bOperationMode)
                            {
                                this._errorLineList.Add(eachLoadLine.Line);
                                IsCreateError = true;
                            }
                            else
                            {
                                bAttributeMode = false;
                                bOperationMode = true;

                                CSVLoadAttributeThread tmpAttr = new CSVLoadAttributeThread(inputAttrOperLineList, cls);
                                // Runs synchronously inside this class worker, so the attributes
                                // are attached to cls before the class is handed to its namespace.
                                tmpAttr.CreateNodeList(false);
                                inputAttrOperLineList.Clear();
                            }
                        }

                    }
                    // Skipped rows are not collected, so the attribute and operation builders only
                    // see rows that passed.
                    if (IsCreateError)
                    {
                        IsCreateError = false;
                        continue;
                    }
                    // リストに追加
                    inputAttrOperLineList.Add(eachLoadLine);
                }
            }

            // 残りの属性・操作の行を読み込む
            if (inputAttrOperLineList.Count > 0)
            {
                if (bAttributeMode)
                {
                    CSVLoadAttributeThread tmpAttr = new CSVLoadAttributeThread(inputAttrOperLineList, cls);
                    tmpAttr.CreateNodeList(false);
                }
                else
                {
                    CSVLoadOperationThread tmpOper = new CSVLoadOperationThread(inputAttrOperLineList, cls);
                    tmpOper.CreateNodeList(false);
                }
                inputAttrOperLineList.Clear();
            }

            // The result is false only when line errors were recorded. Rows skipped because of the
            // NON_INDEX column do not make it false.
            if (this._errorLineList.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 非同期スレッドから呼び戻されるメソッド
        /// </summary>
        /// <param name="ar"></param>
        /// <returns></returns>
        public override void CallbackMethod(IAsyncResult ar)
        {
            bool returnValue;

            if (!_threadOn)
            {
                returnValue = CreateNodeListThread();
            }
            else
            {
                CSVLoadThread.CreateNodeListAsyncDelegate deli = (CSVLoadThread.CreateNodeListAsyncDelegate)ar.AsyncState;
                returnValue = deli.EndInvoke(ar);
            }

            NameSpace nsNode = this._parentNode as NameSpace;
            lock (nsNode.ThreadSync)
            {
                NodeListSortKeyType keyType = NodeListSortKeyType.stereotype;
                if (!CSVLoadThread._sortStereotype)
                {
                    keyType = NodeListSortKeyType.none;
                }
                nsNode.AddList(_outputNodeList, nsNode.Class, keyType);
            }
            lock (CSVLoadThread._threadNumSync)
            {
                if (!returnValue)
                {
                    CSVLoadThread._allErrorLineList.AddRange(_errorLineList);
                }
                if (Interlocked.Decrement(ref CSVLoadThread._threadNum) == 0)
                {
                    CSVLoadThread._threadEndEvent.Set();
                }
            }
        }

        /// <summary>
        /// 行情報からクラス情報をチェックします
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool CheckLineFormat(string[] datas)
        {
            // A class row has module, namespace and class set and both the attribute and the
            // operation columns empty, in either accepted width.
            if (datas.Length == CSVFormat._header_colums.Count || datas.Length == CSVFormat._header_colums.Count - 1)
            {
                if (!string.IsNullOrEmpty(datas[CSVFormat.MODULE_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.NAMESPACE_INDEX])
                    && !string.IsNullOrEmpty(datas[CSVFormat.CLASS_INDEX])
                    && string.IsNullOrEmpty(datas[CSVFormat.ATTRIBUTE_INDEX])
                    && string.IsNullOrEmpty(datas[CSVFormat.OPERATION_INDEX])
                    )
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// CSV入出力コントローラクラス
    /// 呼び出しクラスはこのクラスを利用し出力・入力のCSVを実行すること
    /// </summary>
    public class CSVLoadController
    {
        #region 定数
        public const string _CSV_COMMENT_TOKEN = "#";
        #endregion

        #region delegate
        /// <summary>
        /// 非同期メソッド宣言
        /// </summary>
        /// <param name="parser"></param>
        /// <param name="cs"></param>
        /// <returns></returns>
        private delegate bool LoadThreadAsyncDelegate(TextFieldParser parser, Structure cs);
        #endregion

        #region プロパティメソッド
        
        /// <summary>
        /// ロード処理で発生した行情報リスト
        /// </summary>
        public static List<int> ALLErrorLineList
        {

            // Returns the shared list itself, not a copy. The lock covers only the read of the
            // reference, so callers that add or clear while workers run do so without the lock.
            get
            {
                lock (CSVLoadThread._threadNumSync)
                {
                    return CSVLoadThread._allErrorLineList;
                }
            }
        }
        #endregion

        #region コンストラクタ
        #endregion

        #region メソッド
        /// <summary>
        /// CSVファイルの読み込みを行います
        /// </summary>
        /// <param name="parser"></param>
        /// <param name="cs"></param>
        /// <param name="bSortStereotype">スレッド処理時にステレオタイプで並び変えるか</param>
        /// <returns></returns>
        public static bool Load(TextFieldParser parser, Structure cs, bool bSortStereotype)
        {
            // Static setting read by every worker callback during this load, so it must be set
            // before any worker starts.
            CSVLoadThread._sortStereotype = bSortStereotype;
            // Clears the shared static error list before each load, so errors from a previous load
            // are not reported again.
            ALLErrorLineList.Clear();
            return LoadThread(parser, cs);
        }

        /// <summary>
        /// CSVファイルの読み込みを行います
        /// スレッド処理時に呼び戻される
        /// </summary>
        /// <param name="parser"></param>
        /// <param name="cs"></param>
        /// <returns></returns>
        private static bool LoadThread(TextFieldParser parser, Structure cs)
        {
            // 読み込む位置の初期設定
            int lineCount = 1;

            // 現在の行がエラーかどうかのフラグ
            bool IsCreateError = false;

            // 現在読み込み中の名前空間名
            string moduleName = null;

            // 名前空間ごとにまとめるCSV行のリスト
            List<CSVLoadLineItem> inputModuleLineList = new List<CSVLoadLineItem>();

            // 名前空間の行がエラーの場合に後続の行を読み飛ばすか
            bool IsContinueModule = false;

            // 複数スレッドで処理するか
            bool threadOn = false;

            // The outer load holds one count on _threadNum for the whole read so the end event
            // cannot be set while module workers are still being started; it is released only
            // after the last module is handed off.
            lock (CSVLoadThread._threadNumSync)
            {
                // CSV読み込み開始のためスレッド実行数に初期値として1にする(終了待ちにするため）
                CSVLoadThread._threadNum = 1;

                // 前回の読み込みの終了イベントは待ち終えているので閉じる
                if (CSVLoadThread._threadEndEvent != null)
                {
                    CSVLoadThread._threadEndEvent.Close();
                }
                CSVLoadThread._threadEndEvent = new ManualResetEvent(false);
            }

            while (!(parser.EndOfData))
            {
                // Line numbers start at 1 and count every row returned by ReadFields, so they
                // match the numbering reported in ALLErrorLineList.
                CSVLoadLineItem lineItem = new CSVLoadLineItem(lineCount, parser.ReadFields());
                lineCount++;

                // 名前空間の行があるかチェック
                if (moduleName == null)
                {
                    // 名前空間の有無が正常かどうかをチェックする
                    if (!CSVLoadModuleThread.CheckLineFormat(lineItem.Datas))
                    {
                        ALLErrorLineList.Add(lineItem.Line);
                        IsCreateError = true;
                        IsContinueModule = false;
                    }
                    else
                    {
                        moduleName = lineItem.Datas[CSVFormat.MODULE_INDEX];
                        // A module row with a non-empty NON_INDEX column is skipped together with
                        // the rows that follow it, until the next valid module row.
                        if (!string.IsNullOrEmpty(lineItem.Datas[CSVFormat.NON_INDEX]))
                        {
                            IsCreateError = true;
                            IsContinueModule = true;
                        }
                        else
                        {
                            IsCreateError = false;
                            IsContinueModule = false;
                        }
                    }
                    inputModuleLineList.Clear();
                }
                else
                {
                    // 名前空間の行であるかチェック
                    if (CSVLoadModuleThread.CheckLineFormat(lineItem.Datas))
                    {
                        moduleName = lineItem.Datas[CSVFormat.MODULE_INDEX];

                        // このLoopで名前空間のデータのエラーが存在するかチェック
                        if (!string.IsNullOrEmpty(lineItem.Datas[CSVFormat.NON_INDEX]))
                        {
                            IsCreateError = true;
                        }

                        // 前の名前空間がエラーで、現在の行が正常であれば
                        if (IsContinueModule && !IsCreateError)
                        {
                            // 次の行から現在の名前空間として判定をする
                            IsContinueModule = false;
                        }
                        else
                        {
                            // スレッド上で名前空間を作成する
                            CSVLoadModuleThread tmpModule = new CSVLoadModuleThread(inputModuleLineList, cs);
                            tmpModule.CreateNodeList(threadOn);

                            // リストをクリア
                            inputModuleLineList.Clear();

                            // 名前空間判定を失敗した場合次の行で使用するためのフラグ
                            if (IsCreateError)
                            {
                                IsContinueModule = true;
                            }
                        }
                    }
                    else
                    {
                        // 現在の名前空間と行の名前空間が異なるエラー
                        if (!moduleName.Equals(lineItem.Datas[CSVFormat.MODULE_INDEX]))
                        {
                            ALLErrorLineList.Add(lineItem.Line);
                            IsCreateError = true;
                        }
                        // 名前空間判定がエラー終了
                        else if (IsContinueModule)
                        {
                            IsCreateError = true;
                        }
                    }
                }
                // Error rows are skipped and never added to the group, so a worker never sees
                // them.
                if (IsCreateError)
                {
                    IsCreateError = false;

                    continue;
                }
                // リストに追加
                inputModuleLineList.Add(lineItem);
            }

            // 末尾に名前空間CSVが存在したらスレッドで処理
            if (inputModuleLineList.Count > 0)
            {
                CSVLoadModuleThread tmpModule = new CSVLoadModuleThread(inputModuleLineList, cs);
                tmpModule.CreateNodeList(threadOn);

                // リストをクリア
                inputModuleLineList.Clear();
            }

            // Releases the count taken at the start. If every worker has already finished, this
            // decrement reaches zero and sets the event here; otherwise the last worker callback
            // sets it.
            lock (CSVLoadThread._threadNumSync)
            {
                // スレッド実行数を減算
                // スレッド実行数が0個であればスレッド終了のmanualResetにシグナル
                if (Interlocked.Decrement(ref CSVLoadThread._threadNum) == 0)
                {
                    CSVLoadThread._threadEndEvent.Set();
                }
            }
            // 全スレッドの終了を待つ
            CSVLoadThread._threadEndEvent.WaitOne();

            if (ALLErrorLineList.Count > 0)
            {
                return false;
            }
            return true;
        }

        #endregion
    }

    /// <summary>
    /// CSVで出力する1行情報を保持するクラス
    /// </summary>
    public class CSVLoadLineItem
    {
        #region メンバー宣言

        /// <summary>
        /// 行番号
        /// </summary>
        private int _line = 0;
        /// <summary>
        /// 一行情報
        /// </summary>
        private string[] _datas = null;

        #endregion

        #region プロパティメソッド
        /// <summary>
        /// 項目の配列
        /// </summary>
        public string[] Datas
        {
            get { return _datas; }
        }
        /// <summary>
        /// 行番号
        /// </summary>
        public int Line
        {
            get { return _line; }
        }
        #endregion

        #region コンストラクタ
        public CSVLoadLineItem(int line, string[] datas)
        {
            _line = line;
            _datas = datas;
        }
        #endregion
    }
}
