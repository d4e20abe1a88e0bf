/*
 * Parses a search request into the pieces the finders compare against. The dotted namespace and
 * class strings are split on '.' into segment lists, and AttributeProc classifies the member text
 * as either an attribute or a method name. Fields left null mean that part was not given, and the
 * finders use this to decide where to stop.
 */
using System;
using System.Collections.Generic;
using SYMERIX.UMLProc;

namespace SYMERIX.VSClassFinder
{
    public class VSFindKeyword
    {
        public const char _SEPARATE_KEY = '.';

        /// <summary>
        /// 名前空間リスト
        /// </summary>
        public List<string> _nsNameList;
        /// <summary>
        /// クラスリスト
        /// </summary>
        public List<string> _classNameList;
        /// <summary>
        /// 属性名
        /// </summary>
        public string _attributeName;
        /// <summary>
        /// メソッド名
        /// </summary>
        public string _methodName;

        /// <summary>
        /// シンボルの解析用クラス
        /// </summary>
        /// <param name="nsName">名前空間キー</param>
        /// <param name="className">クラスキー</param>
        /// <param name="attributeMethod">属性名 or メソッド名</param>
        public VSFindKeyword(string nsName, string className, string attributeMethod)
        {
            // Null or empty input leaves the list null rather than empty; for example, "A.B"
            // becomes [A, B], while "A..B" keeps an empty middle segment.
            if (!string.IsNullOrEmpty(nsName))
            {
                _nsNameList = new List<string>();
                _nsNameList.AddRange(nsName.Split(_SEPARATE_KEY));
            }

            if (!string.IsNullOrEmpty(className))
            {
                _classNameList = new List<string>();
                _classNameList.AddRange(className.Split(_SEPARATE_KEY));
            }

            if (!string.IsNullOrEmpty(attributeMethod))
            {
                // 属性かどうかをチェックする
                if (AttributeProc.IsAttribute(attributeMethod))
                {
                    _attributeName = attributeMethod;
                }
                else
                {
                    _methodName = attributeMethod;
                }
            }
        }
    }
}
