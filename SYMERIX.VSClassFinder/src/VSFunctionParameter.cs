/*
 * Builds the parameter list of one code-model function by wrapping each parameter in a
 * VSParameterItem in declaration order, so overloads can be compared by count and type.
 */
using SYMERIX.UMLProc;
using EnvDTE;


namespace SYMERIX.VSClassFinder
{
    /// <summary>
    /// 関数引数
    /// </summary>
    public class VSFunctionParameter : FunctionParameter
    {
        /// <summary>
        /// CodeFunctionから関数の引数リストを作成する
        /// </summary>
        /// <param name="cf">CodeFunction</param>
        public VSFunctionParameter(CodeFunction cf)
        {
            _codeFunction = cf;
            // A null function adds no parameter items.
            if (cf == null)
            {
                return;
            }
            foreach (EnvDTE.CodeParameter pm in cf.Parameters)
            {
                VSParameterItem item = new VSParameterItem(pm);
                _paramterList.Add(item);
            }
        }
    }
}
