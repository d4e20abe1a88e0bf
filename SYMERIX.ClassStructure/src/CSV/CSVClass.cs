/*
 * Builds one CSV row for a class node from its namespace and module parents, and marks abstract
 * classes in the option cell.
 */
namespace SYMERIX.ClassStructure.CSV
{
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
            // Assumes _node is a Class whose parent is a namespace and whose grandparent is a
            // module.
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

            // Nine cells in this order: a blank, option, stereotype, module, namespace, class
            // name, two blanks, then data. An attribute row puts its name in the first of those
            // two blanks.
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
}
