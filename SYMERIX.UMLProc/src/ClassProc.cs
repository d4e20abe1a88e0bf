/*
 * Removes and extracts stereotype markers in UML class text, and cuts qualified class names down
 * to their last part. Two bracket pairs are handled: ASCII angle brackets and the full-width 【】
 * pair. The one-argument wrappers try the angle pair first and then the full-width pair, and the
 * three-argument overloads do the work. _CLASS_CHILD_SEPARATOR is also used by FunctionParameter
 * when it compares type names.
 */
using System;

namespace SYMERIX.UMLProc {
    public class ClassProc {
        /// <summary>
        /// ステレオタイプの最初を表す文字
        /// </summary>
        public const char _STEREOTYPE_FIRST_KEY = '<';
        /// <summary>
        /// ステレオタイプの最後を表す文字
        /// </summary>
        public const char _STEREOTYPE_END_KEY = '>';
        /// <summary>
        /// Ver0.6シンコピシテレオタイプの最初を表す文字
        /// </summary>
        public const char _FILESTEREOTYPE_FIRST_KEY = '【';
        /// <summary>
        /// Ver0.6シンコピシテレオタイプの最後を表す文字
        /// </summary>
        public const char _FILESTEREOTYPE_END_KEY = '】';

        /// <summary>
        /// 属性、メソッドを表す記号
        /// </summary>
		public const char _ATTRIBUTE_METHOD_SEPARATOR_KEY = ':';

        /// <summary>
        /// クラスの親子を表す文字
        /// </summary>
        public const char _CLASS_CHILD_SEPARATOR = '.';

        /// <summary>
        /// クラスのタイプ名
        /// </summary>
        public const string _CLASS_TYPE_CLASSNAME = "class";
        /// <summary>
        /// クラスのタイプ名
        /// </summary>
        public const string _CLASS_TYPE_ENUMNAME = "enum";

        /// <summary>
        /// ステレオタイプがあれば取り除いた、文字列を返します
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string RemoveStereoType(string data) {
            // Angle brackets are removed first, so text with both kinds of marker loses one pair
            // of each, the angle pair before the full-width pair.
            data = RemoveStereoType(data, _STEREOTYPE_FIRST_KEY, _STEREOTYPE_END_KEY);
            data = RemoveStereoType(data, _FILESTEREOTYPE_FIRST_KEY, _FILESTEREOTYPE_END_KEY);
            return data;
        }
        /// <summary>
        /// 渡されたステレオタイプのキーを判別して
        /// ステレオタイプがあれば取り除いた、文字列を返します
        /// </summary>
        /// <param name="data"></param>
        /// <param name="stereoTypeFChar"></param>
        /// <param name="stereoTypeEChar"></param>
        /// <returns></returns>
        public static string RemoveStereoType(string data, char stereoTypeFChar, char stereoTypeEChar) {
            int iFirst = data.IndexOf(stereoTypeFChar);
            int iEnd = data.IndexOf(stereoTypeEChar);
            // Only the first start character and the first end character are checked, and nothing
            // changes unless the start comes before the end.
            if (iFirst >= 0 && iEnd >= 0 && iFirst < iEnd) {
                // A leading stereotype keeps the text after it ("<entity>Order" gives "Order"). A
                // stereotype found later cuts off everything from its start ("Order<entity>" gives
                // "Order").
                if (iFirst == 0) {
                    data = data.Substring(iEnd + 1, data.Length - iEnd - 1);
                } else {
                    data = data.Substring(0, iFirst);
                }
            }
            return data;
        }


        /// <summary>
        /// ステレオタイプのみを取得します
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <remarks>
        /// 2018/02/28 Ver0.6シンコピシテレオタイプにも対応するように変更
        /// </remarks>
        public static string GetStereotypeData(string data) {
            string stereotype =  GetStereotypeData(data, _STEREOTYPE_FIRST_KEY, _STEREOTYPE_END_KEY);
            // The full-width pair is tried only when the angle pair yields nothing, which includes
            // an empty "<>".
            if (string.IsNullOrEmpty(stereotype)) {
                stereotype = GetStereotypeData(data, _FILESTEREOTYPE_FIRST_KEY, _FILESTEREOTYPE_END_KEY);
            }
            return stereotype;

        }
        /// <summary>
        /// 2018/02/28　Ver0.6　シンコピシテレオタイプを考慮しない仕様に変更
        /// </summary>
        /// <param name="data"></param>
        /// <param name="stereoTypeFChar"></param>
        /// <param name="stereoTypeEChar"></param>
        /// <returns></returns>
        public static string GetStereotypeData(string data, char stereoTypeFChar, char stereoTypeEChar) {
            string stereotype = string.Empty;
            int iFirst = data.IndexOf(stereoTypeFChar);
            int iEnd = data.IndexOf(stereoTypeEChar);
            if (iFirst >= 0 && iEnd >= 0 && iFirst < iEnd) {
                // Takes the text between the first start character and the first end character,
                // e.g. "entity" for "<entity>Order", and stays empty when no ordered pair exists.
                stereotype = data.Substring(iFirst + 1, iEnd - iFirst - 1);
            }
            return stereotype;
        }
        /// <summary>
        /// クラス名の後ろから親クラスの文字を除去して、クラス名を返します
        /// </summary>
        /// <param name="className"></param>
        /// <returns></returns>
        public static string GetTailClassName(string className) {
            // Keeps the last dot-separated segment: "Outer.Inner" gives "Inner", and a name
            // without dots comes back whole.
            string[] ary = className.Split( _CLASS_CHILD_SEPARATOR );
            if (ary == null) {
                return className;
            }
            return ary[ary.Length - 1];
        }
    }
}
