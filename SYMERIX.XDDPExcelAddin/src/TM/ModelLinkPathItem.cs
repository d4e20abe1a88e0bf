/*
 * This link path item's path is fixed when the item is built: GetPath ignores its input and
 * returns the model file name given to the constructor.
 */
namespace SYMERIX.XDDPExcelAddin.TM
{
    public class ModelLinkPathItem : LinkPathItem
    {
        #region メンバ変数

        // データファイル名
        private string _modelFilename = string.Empty;

        #endregion

        /// <summary>
        /// 「ModelLinkPathItem」クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="modelFileName">データファイル名</param>
        /// <param name="name">名称</param>
        /// <param name="searchCondition">検索条件</param>
        public ModelLinkPathItem(string modelFileName, string name, string searchCondition)
            : base(name, searchCondition)
        {
            _modelFilename = modelFileName;
        }

        /// <summary>
        /// パスを取得する
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <returns>パス</returns>
        public override string GetPath(string input)
        {
            // The input is never read, so any value, null included, gives the same path, and an
            // empty model file name gives an empty path.
            return _modelFilename;
        }
    }
}
