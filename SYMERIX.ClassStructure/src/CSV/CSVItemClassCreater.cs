/*
 * Turns a structure node into its matching CSV row object by testing the node's runtime type
 * against module, namespace, class, attribute and operation. The row is filled before it is handed
 * back.
 */
namespace SYMERIX.ClassStructure.CSV
{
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

            // The tests run in this order and the first match wins. A null node or any other node
            // type yields null, and no row is built.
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
            // The row is built here, so callers receive a CSVNode whose item list is already
            // populated.
            csvNode.CreateItemList();
            return csvNode;
        }
        #endregion
    }
}
