/*
 * Holds one CSV line as a pair of its line number and its array of field strings; both are set
 * once in the constructor and are exposed only through read-only properties.
 */
namespace SYMERIX.ClassStructure.CSV
{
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
        /// <summary>
        /// The array reference is stored as passed, so later changes the caller makes to that array
        /// show through Datas; a null array is accepted.
        /// </summary>
        public CSVLoadLineItem(int line, string[] datas)
        {
            _line = line;
            _datas = datas;
        }
        #endregion
    }
}
