/*
 * Parses method text of the form name(arguments), which may be preceded by an angle-bracket
 * stereotype, and detects the property stereotype. Both methods are static and keep no state, and
 * GetEachParameter feeds the FunctionParameter constructor.
 */
using System;

namespace SYMERIX.UMLProc {
    public class FunctionProc {

        /// <summary>
        /// 引数の区切り文字
        /// </summary>
        public const char _SEPARATOR_ARGUMENT_KEY = ',';
        public const char _STEREOTYPE_FIRST_KEY = '<';
        public const char _STEREOTYPE_END_KEY = '>';
        public const char _FUNCTION_FIRST_KEY = '(';
        public const char _FUNCTION_END_KEY = ')';
        /// <summary>
        /// プロパティなら、ステレオタイプに付与される文字
        /// </summary>
        public const string _PROPERTY_STEREO_KEY = "property";

        public static bool IsProperty(string data) {
            string stereotype = string.Empty;
            int iFirst = data.IndexOf(_STEREOTYPE_FIRST_KEY);
            int iEnd = data.IndexOf(_STEREOTYPE_END_KEY);
            // Only the first angle-bracket pair is read, and its content must equal "property"
            // exactly, including case.
            if (iFirst >= 0 && iEnd >= 0 && iFirst < iEnd) {
                stereotype = data.Substring(iFirst + 1, iEnd - iFirst - 1);
                if (stereotype.Equals(_PROPERTY_STEREO_KEY)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// nameの文字列を分割して関数名と引数の文字列を取得する
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="argument"></param>
        /// <returns></returns>
        public static bool GetEachParameter( string name, out string functionName, out string argument ) {
            functionName = null;
            argument = null;
            if (string.IsNullOrEmpty(name)) {
                return false;
            }
            //ステレオタイプがあればとりのぞく
            int iStereoFirst = name.IndexOf(_STEREOTYPE_FIRST_KEY);
            int iStereoEnd = name.IndexOf(_STEREOTYPE_END_KEY);
            // A stereotype is removed only when it starts the text; if it is the whole text, there
            // is no method left to parse.
            if (iStereoFirst == 0 && iStereoEnd > 0) {
                if (iStereoEnd == name.Length - 1) {
                    return false;
                }
                name = name.Substring(iStereoEnd + 1, name.Length - iStereoEnd - 1);
            }

            int iFirst = name.IndexOf(_FUNCTION_FIRST_KEY);
            int iEnd = name.IndexOf(_FUNCTION_END_KEY);
            // The opening parenthesis must not be first, so a name is required, and the first
            // closing parenthesis must come after it.
            if (iFirst <= 0 || iEnd <= 0) {
                return false;
            }
            if (iFirst > iEnd) {
                return false;
            }
            // For "<property>Get(x:int)" this gives the name "Get" and the argument "x:int".
            functionName = name.Substring(0, iFirst);
            argument = name.Substring(iFirst + 1, iEnd - iFirst - 1);
            return true;
        }
    }
}
