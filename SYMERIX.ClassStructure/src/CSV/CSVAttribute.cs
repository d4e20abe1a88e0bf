/*
 * Builds one CSV row for an attribute node by walking up to its owning class, namespace and
 * module. Their names go into fixed cells beside the attribute's own name, stereotype, static
 * marker and data.
 */
namespace SYMERIX.ClassStructure.CSV
{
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
            // Expects _node to be an Attribute nested three levels below a module (class, then
            // namespace, then module). Both the parent walk and the cast rely on that nesting.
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

            // Cell order mirrors CSVClass, except that the seventh cell holds the attribute name
            // where a class row leaves it blank.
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
}
