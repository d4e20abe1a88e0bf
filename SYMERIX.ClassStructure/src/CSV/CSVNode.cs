/*
 * Abstract base that pairs one structure node with a list of string items built from it.
 * Subclasses fill ItemList by overriding CreateItemList, and callers read ItemList afterwards, so
 * CreateItemList has to run first.
 */
using System.Collections.Generic;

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

        /// <summary>
        /// The node is stored without a null check, and ItemList stays empty until CreateItemList
        /// fills it.
        /// </summary>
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
}
