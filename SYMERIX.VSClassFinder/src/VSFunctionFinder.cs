/*
 * Resolves a method or property among the wrapped element's children. FunctionProc splits the
 * key's method text into a name and a parameter string. A property with that name is returned at
 * once, while functions with that name become candidates. Overloads are narrowed first by
 * parameter count and then by parameter types, and the first one that matches is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using SYMERIX.UMLProc;

namespace SYMERIX.VSClassFinder
{
    public class VSFunctionFinder : VSFinder
    {
        public VSFunctionFinder(object data)
            : base(data)
        {

        }

        /// <summary>
        /// 関数要素を取得する
        /// </summary>
        /// <param name="key">検索キー</param>
        /// <returns>関数の場合はCodeFunction。プロパティの場合はCodeElement</returns>
        public override object FindNode(VSFindKeyword key)
        {
            if (_input == null || key == null)
            {
                return null;
            }

            string funcName;
            string funcParam = null;
            // A false result means the method text could not be split, so no search is made.
            if (!FunctionProc.GetEachParameter(key._methodName, out funcName, out funcParam))
            {
                return null;
            }

            List<CodeFunction> candidateList = new List<CodeFunction>();
            foreach (EnvDTE.CodeElement ce in CodeElements)
            {
                if (ce.Kind == vsCMElement.vsCMElementFunction ||
                    ce.Kind == vsCMElement.vsCMElementProperty)
                {
                    if (ce.Name.Equals(funcName))
                    {
                        if (ce.Kind == vsCMElement.vsCMElementProperty)
                        {
                            // A property with the name is returned immediately, before any later
                            // functions are examined.
                            return ce;
                        }

                        candidateList.Add((CodeFunction)ce);
                    }
                }
            }

            // 見つからない
            if (candidateList.Count == 0)
            {
                return null;
            }

            // 一つの場合はそのままを返す
            if (candidateList.Count == 1)
            {
                return candidateList[0];
            }

            // 複数ある場合、引数のチェック
            string[] keyTypes = funcParam.Split(',');
            List<VSFunctionParameter> funcParamList = new List<VSFunctionParameter>();
            int paramCount = keyTypes.Length;
            if (paramCount == 1 && string.IsNullOrEmpty(keyTypes[0]))
            {
                paramCount = 0;
            }
            foreach (EnvDTE.CodeFunction c in candidateList)
            {
                VSFunctionParameter vp = new VSFunctionParameter(c);
                // Count is checked before types, so when exactly one overload has the right number
                // of parameters it is returned without any type comparison.
                if (paramCount == vp._paramterList.Count)
                {
                    funcParamList.Add(vp);
                }
            }

            // 引数を見て１つもない場合は見つからないと判断
            if (funcParamList.Count == 0)
            {
                return null;
            }

            // もし1つなら，一つを返す
            if (funcParamList.Count == 1)
            {
                return funcParamList[0]._codeFunction;
            }

            // 複数ある場合，引数を見て正しい物を返す
            foreach (VSFunctionParameter vp in funcParamList)
            {
                if (vp.EqualsType(keyTypes))
                {
                    return vp._codeFunction;
                }
            }

            return null;
        }
    }
}
