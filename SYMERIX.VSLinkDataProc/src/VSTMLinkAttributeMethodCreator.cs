/*
 * Builds TMLinkAttribueMethod records from code-model elements: the element name, its type as
 * short and full names, and for functions the parameter list. Only variables, functions and
 * properties are handled; any other kind yields null.
 */
using System;
using System.Collections.Generic;

using EnvDTE;
using EnvDTE80;
using SYMERIX.LinkInterProcess;

namespace SYMERIX.VSLinkDataProc
{
    public class VSTMLinkAttributeMethodCreator
    {
        public static TMLinkAttribueMethod CreateAttributeMethod(CodeElement ce)
        {
            TMLinkAttribueMethod attMeth = new TMLinkAttribueMethod();
            attMeth._name = ce.Name;
            attMeth._returnValue = new TMLinkType();

            // Properties get an empty parameter list, while variables leave _argumentParameterList
            // as this method found it.
            switch(ce.Kind)
            {
                case vsCMElement.vsCMElementVariable :
                    attMeth._returnValue._typeName = ((CodeVariable)ce).Type.AsString;
                    attMeth._returnValue._fullTypeName = ((CodeVariable)ce).Type.AsFullName;
                    break;
                // For a function, Type is its return type, e.g. int for int Count(string s).
                case vsCMElement.vsCMElementFunction:
                    attMeth._returnValue._typeName = ((CodeFunction)ce).Type.AsString;
                    attMeth._returnValue._fullTypeName = ((CodeFunction)ce).Type.AsFullName;
                    attMeth._argumentParameterList = GetArgumentParameterList((CodeFunction)ce);
                    break;
                case vsCMElement.vsCMElementProperty:
                    attMeth._returnValue._typeName = ((CodeProperty)ce).Type.AsString;
                    attMeth._returnValue._fullTypeName = ((CodeProperty)ce).Type.AsFullName;
                    attMeth._argumentParameterList = new List<TMLinkParameter>();
                    break;

                default :
                    attMeth = null;
                    break;
            }

            return attMeth;
        } 

        /// <summary>
        /// Copies each parameter's name and short and full type names. A function without
        /// parameters yields an empty list, not null.
        /// </summary>
        public static List<TMLinkParameter> GetArgumentParameterList(CodeFunction cf)
        {
            List<TMLinkParameter> parameterList = new List<TMLinkParameter>();
            TMLinkParameter parameter;
            foreach (CodeParameter param in cf.Parameters)
            {
                parameter = new TMLinkParameter();
                parameter._name = param.Name;
                parameter._type = new TMLinkType();
                parameter._type._typeName = param.Type.AsString;
                parameter._type._fullTypeName = param.Type.AsFullName;
                parameterList.Add(parameter);
            }
            return parameterList;
        }
    }
}
