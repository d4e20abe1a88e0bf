/*
 * Holds a parsed method signature and compares its parameter types with other type text. The
 * string constructor passes the signature to FunctionProc.GetEachParameter, then splits the
 * argument text on commas into ParameterItem entries. Each entry splits name from type at its
 * first colon. EqualsType matches a list of name:type strings against those entries position by
 * position, falling back to the static EqualsType, which compares dot-qualified type names segment
 * by segment from the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYMERIX.UMLProc {
    /// <summary>
    /// 関数の情報を保持します
    /// </summary>
    public class FunctionParameter{
        /// <summary>
        /// 型を表す文字
        /// </summary>
        public const char _SEPARATOR_ARGUMENT_TYPE_KEY = ':'; 
        /// <summary>
        /// メソッドの実態を保持します
        /// </summary>
        /// <remarks>
        /// IClassMember型（しかし、JmCommonは参照できないためobject型）
        /// </remarks>
        public object _codeFunction;
        /// <summary>
        /// パラメータのリスト
        /// </summary>
        public List<ParameterItem> _paramterList = new List<ParameterItem>();
        /// <summary>
        /// 関数名
        /// </summary>
        public string _functionName = string.Empty;

        /// <summary>
        /// 引数全体の文字列
        /// </summary>
        public string _argument = string.Empty;

        public FunctionParameter() {
        }

        public FunctionParameter( string function ) {
            // When parsing fails, the out arguments leave _functionName and _argument null and the
            // parameter list empty.
            if( !FunctionProc.GetEachParameter( function, out _functionName, out _argument ) ) {
                return;
            }
            {
                // For "Add(a:int,b:string)" this yields "a:int" and "b:string". Empty pieces, such
                // as those from "()" or a trailing comma, are skipped, and spaces are not trimmed.
                string[] args = _argument.Split(FunctionProc._SEPARATOR_ARGUMENT_KEY);
                foreach (string arg in args) {
                    if (string.IsNullOrEmpty(arg)) {
                        continue;
                    }
                    ParameterItem item = new ParameterItem(arg);
                    _paramterList.Add(item);
                }
            }
        }
        /// <summary>
        /// 名前は無視して、型のリストだけをチェックする
        /// </summary>
        /// <param name="parameterAry"></param>
        /// <returns></returns>
        public bool EqualsType(string[] parameterAry) {
            // The counts must match and every entry needs a colon. Only the text after its first
            // colon is compared, so names are ignored; e.g. "x:int" matches a parameter of type
            // int.
            if( parameterAry.Length != _paramterList.Count ) {
                return false;
            }
            int number = 0;
            foreach (ParameterItem item in _paramterList) {
                string parameter;
                int index = parameterAry[number].IndexOf(_SEPARATOR_ARGUMENT_TYPE_KEY);
                if( index < 0 ) {
                    return false;
                }
                parameter = parameterAry[number].Substring(index + 1, parameterAry[number].Length - index - 1);
                if (!EqualsType(item, parameter)) {
                    return false;
                }
                number++;
            }
            return true;
        }

        private bool EqualsType( ParameterItem item, string parameter) {
            // An exact match on _typeAsString wins; otherwise _type is compared by its
            // dot-separated segments across all shared levels.
            if (item._typeAsString.Equals(parameter)) {
                return true;
            }
            return EqualsType(item._type, parameter, false);
        }

        /// <summary>
        /// typeを文字を比較して取得する
        /// </summary>
        /// <param name="parameter1"></param>
        /// <param name="parameter2"></param>
        /// <param name="bCompareFirst">ture　最初の階層だけを比較する　false パラメータ全てを使用して比較する</param>
        /// <returns></returns>
        public static bool EqualsType( string parameter1, string parameter2, bool bCompareFirst ) {
            string[] param1s = parameter1.Split(ClassProc._CLASS_CHILD_SEPARATOR);
            string[] param2s = parameter2.Split(ClassProc._CLASS_CHILD_SEPARATOR);

            if( param1s.Length == 0 && param2s.Length == 0) {
                return true;
            }
            // With equal segment counts, bCompareFirst compares only the last segment; otherwise
            // the whole strings must be equal.
            if ( param1s.Length == param2s.Length ) {
                if (bCompareFirst) {
                    return param1s[param1s.Length - 1].Equals(param2s[param2s.Length - 1]);
                }
                return parameter1.Equals(parameter2);
            }
            int minParameterSize = param1s.Length;
            if (param1s.Length > param2s.Length) {
                minParameterSize = param2s.Length;
            }
            // Walks from the last segment backwards over the shorter length. For example,
            // "System.String" against "String" compares just "String" and matches. With
            // bCompareFirst the walk stops after that last segment.
            for (int i = 1; i <= minParameterSize; i++) {
                if (!param1s[param1s.Length - i].Equals(param2s[param2s.Length - i])) {
                    return false;
                }
                if (bCompareFirst) {
                    return true;
                }
            }
            return true;
        }
    }

    public class ParameterItem {
        /// <summary>
        /// 型を表す文字
        /// </summary>
        public const char _SEPARATOR_KEY = ':'; 
        /// <summary>
        /// 名前
        /// </summary>
        public string _name = string.Empty;
        /// <summary>
        /// 型
        /// </summary>
        public string _type = string.Empty;
        /// <summary>
        /// 型（文字列のみを取得したもの）
        /// </summary>
        public string _typeAsString = string.Empty;
        public ParameterItem(){
        }
        public ParameterItem( string parameter ) {
            if (!string.IsNullOrEmpty(parameter)) {
                // Splits at the first colon, so "a:int" gives name "a" and type "int"; without a
                // colon both stay empty.
                int index = parameter.IndexOf(_SEPARATOR_KEY);
                if ( index >= 0 ) {
                    _name = parameter.Substring(0, index);
                    _type = parameter.Substring(index + 1, parameter.Length - index - 1);
                }
            }
        }
       
    }
}
