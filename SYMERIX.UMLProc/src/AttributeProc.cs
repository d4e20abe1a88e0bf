/*
 * Splits UML attribute text of the form name:type at its first colon. It also tells attribute text
 * from method text by looking for parentheses. Every method is static and keeps no state.
 */
using System;

namespace SYMERIX.UMLProc {
    public class AttributeProc {
        /// <summary>
        /// 属性を表す文字です
        /// </summary>
        public const char _SEPARATOR_KEY = ':';
        /// <summary>
        /// アトリビュート名を返します
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static string GetAttributeName(string attribute) {
            // A colon at position 0 counts as missing, so both ":int" and "count" give null, while
            // "count:int" gives "count".
            int index = attribute.IndexOf(_SEPARATOR_KEY);
            if( index <= 0 ) {
                return null;
            }
            return attribute.Substring(0, index);
        }
        /// <summary>
        /// 属性の型を返します
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static string GetAttributeReturn(string attribute) {
            int index = attribute.IndexOf(_SEPARATOR_KEY);
            if( index <= 0 ) {
                return null;
            }
            // Everything after the first colon is the type, so "map:Dictionary:x" returns
            // "Dictionary:x".
            return attribute.Substring(index + 1, attribute.Length - index -1);
        }
        /// <summary>
        /// 属性かどうかを返します
        /// </summary>
        /// <param name="attributeMethod"></param>
        /// <returns></returns>
        public static bool IsAttribute(string attributeMethod) {
            int index1stKakko = attributeMethod.IndexOf(FunctionProc._FUNCTION_FIRST_KEY);
            int indexEndKakko = attributeMethod.IndexOf(FunctionProc._FUNCTION_END_KEY);
            // Only an opening parenthesis with a closing one after it marks a method: "Add()"
            // gives false, while "x:int" and ")(" give true.
            if (index1stKakko >= 0 && indexEndKakko > index1stKakko) {
                return false;
            }
            return true;
        }
    }
}
