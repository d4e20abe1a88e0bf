/*
 * Base node of the class-structure tree. It carries a name, stereotype, access, data type, parent
 * and a free tag object, and groups child nodes into SortedLists keyed by stereotype, by access or
 * by an empty string. Every Add and AddList overload funnels into the four-argument Add, which
 * appends the node to the matching bucket and sets the child's Parent to this node. CountNode and
 * SetNodeProperty are virtual hooks that subclasses such as Class override to report CSV row
 * counts and to copy fields. CompareTo orders nodes by name, which SortAllNodeList relies on to
 * sort each bucket.
 */
using System;
using System.Collections.Generic;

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
            // One lock object per node, created with the node and never replaced; this class does
            // not lock on it itself.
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
            // A base node counts as one CSV row and does not touch eachCountNum; subclasses that
            // have members override this.
            return 1;
        }

        /// <summary>
        /// 子ノードから情報を設定します。
        /// </summary>
        /// <param name="node">CSVを出力するノード</param>
        /// <returns>結果</returns>
        public virtual bool SetNodeProperty(INode node, SetProperty sp)
        {
            // Copies only the fields whose flag is set in sp. Data is never copied here, and at
            // this level the result is always true.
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
                // Copying Parent makes this node point at the source's parent, but it does not add
                // this node to that parent's lists.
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
            // Uses the defaults: bucket by stereotype and allow duplicate names.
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
            // Buckets by stereotype and lets the caller choose whether duplicate names are
            // skipped.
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
            // Uses the given bucket key and allows duplicate names.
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
            // A null node is ignored: no bucket is created and no parent is set.
            if (node != null)
            {
                string key = string.Empty;
                // The key picks the bucket; with none, every node shares the empty-string bucket.
                // A null stereotype or access would make the SortedList calls below throw, because
                // SortedList rejects null keys.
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
                // An existing bucket gets the node appended at its end, so insertion order is kept
                // until SortAllNodeList runs.
                if (src.TryGetValue(key, out nodeList))
                {
                    // With bExistCheck, a node whose Name equals one already in the same bucket is
                    // skipped. Names in other buckets are not checked, so the same name can appear
                    // under two stereotypes.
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
                    // The first node for a key creates that key's bucket, so Add alone never
                    // leaves a bucket empty.
                    nodeList = new List<INode>();
                    nodeList.Add(node);
                    src.Add(key, nodeList);
                }
                // Parent is set even when the duplicate check skipped adding the node, so a node
                // that was not added still points at this node.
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
            // Uses the same defaults as the single-node Add.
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
            // A null list is ignored, and null entries inside it are skipped by Add. Duplicates
            // within the list are filtered only when bExistCheck is set, because each entry is
            // checked against the bucket as it grows.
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
                // List.Sort uses each element's IComparable, which for Node is CompareTo by name.
                // Descending order is produced by sorting ascending and then reversing.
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
            // Returns true as soon as any bucket has an element; an empty SortedList, or one that
            // holds only empty lists, gives false.
            foreach (List<INode> eachNodeList in src.Values)
            {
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

        public int CompareTo(object obj)
        {
            Node compareNode = obj as Node;

            string myName = this.Name;
            string compareName = compareNode.Name;

            // Null and empty names compare equal and sort before any non-empty name; non-empty
            // names use string.CompareTo. Example: names "", "Beta" and "Alpha" sort as "",
            // "Alpha", "Beta".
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
            return myName.CompareTo(compareName);
        }

        #endregion
    }
}
