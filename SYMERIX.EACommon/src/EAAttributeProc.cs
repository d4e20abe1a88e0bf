/*
 * Builds a one-line label for an EA attribute: its name, a colon, "const " when the attribute is
 * constant, then its type. The link controller uses this label for an attribute's part of a link.
 */
using System;
using EA;

namespace SYMERIX.EACommon
{
    /// <summary>
    /// EAAttributeにデータを作成するユーティリティクラス
    /// </summary>
    public class EAAttributeProc
    {
        /// <summary>
        /// constを付ける場合の文字列定義
        /// </summary>
        public const string CONST_NAME      = "const ";

        /// <summary>
        /// アトリビュートの名前生成に使用するフォーマット
        /// </summary>
        public const string ATTRIBUTE_NAME_FORMAT = "{0}:{1}{2}";

        /// <summary>
        /// 属性の情報を文字列化したくてアクセスして来たときに使用する
        /// </summary>
        public static string GetAttributeName(EA.Attribute eaat)
        {
            //	デフォルト名作成
            string front;
            if (eaat.IsConst)
            {
                front = CONST_NAME;
            }
            else
            {
                front = string.Empty;
            }

            // Example: Name count, IsConst true and Type int give count:const int. With IsConst
            // false the result is count:int.
            return string.Format(ATTRIBUTE_NAME_FORMAT,
                                eaat.Name,
                                front,
                                eaat.Type);
        }
    }
}
