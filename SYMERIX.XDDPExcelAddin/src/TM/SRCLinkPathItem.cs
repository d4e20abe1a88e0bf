/*
 * This link path item rewrites a path by swapping one percent-delimited ID for another, while
 * LinkPathItem keeps the name and search condition.
 */
using System;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class SRCLinkPathItem : LinkPathItem
    {
        #region メンバ変数

        // 前提の対象パス
        private string _sourcePathID = string.Empty;

        // 置き換えの対象パス
        private string _destPathID = string.Empty;

        #endregion

        #region コンストラクタ/デストラクタ

        /// <summary>
        /// 「SRCLinkPathItem」クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="sourcePathID">元のソースパス名</param>
        /// <param name="destPathID">検索先のソースパス名</param>
        /// <param name="name">名称</param>
        /// <param name="searchCondition">検索条件</param>
        public SRCLinkPathItem(string sourcePathID, string destPathID, string name, string searchCondition)
            : base(name, searchCondition)
        {
            // Both IDs are wrapped in percent signs, so "SRC" and "WORK" become "%SRC%" and
            // "%WORK%", and only the delimited form is matched.
            _sourcePathID = string.Format("%{0}%", sourcePathID);
            _destPathID = string.Format("%{0}%", destPathID);
        }
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// パスを取得する
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <returns>パス</returns>
        public override string GetPath(string input)
        {
            // Every occurrence is replaced, so "%SRC%\a\%SRC%.c" becomes "%WORK%\a\%WORK%.c", and
            // input without the ID comes back unchanged.
            if (input.IndexOf(_sourcePathID) >= 0)
            {
                return input.Replace(_sourcePathID, _destPathID);
            }
            else
            {
                return input;
            }
        }
        #endregion
    }
}
