/*
 * Copies one code-model parameter's name, full type name and type display string into the
 * inherited ParameterItem fields; a null parameter leaves them unset.
 */
using System;
using EnvDTE;
using SYMERIX.UMLProc;

namespace SYMERIX.VSClassFinder
{
    /// <summary>
    /// 関数引数一件
    /// </summary>
    public class VSParameterItem : ParameterItem
    {
        /// <summary>
        /// CodeParameterから自分を構成する
        /// </summary>
        /// <param name="cp"></param>
        public VSParameterItem(CodeParameter cp)
        {
            if (cp != null)
            {
                _name = cp.Name;
                _type = cp.Type.AsFullName;
                _typeAsString = cp.Type.AsString;
            }
        }
    }
}
