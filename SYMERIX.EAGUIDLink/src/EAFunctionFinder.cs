/*
 * Resolves a method on one element from the key's method text, which FunctionProc.GetEachParameter
 * splits into a name and parameter text. Candidates narrow in stages. A same-named method with the
 * property stereotype wins at once. Otherwise a single name match is returned, then a single match
 * on parameter count, then the first method whose parameter types all match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYMERIX.UMLProc;
using EA;

namespace SYMERIX.EAGUIDLink
{
    public class EAFunctionFinder : EAFinder 
    {
        public const string _STEREOTYPE_PROPERTY = "property";

        public EAFunctionFinder(EA.Element data) : base(data)
        {
        }

        public override object FindNode(EAFindKeyword key)
        {
            if (_input == null || key == null)
            {
                return null;
            }
            string funcName;
            string parameter = null;
            if (!FunctionProc.GetEachParameter(key._methodName, out funcName, out parameter))
            {
                return null;
            }
            List<EA.Method> emList = new List<EA.Method>();
            foreach (EA.Method em in ((EA.Element)_input).Methods)
            {
                if (em.Name.Equals(funcName))
                {
                    if (em.Stereotype.Equals(_STEREOTYPE_PROPERTY))
                    {
                        return em;
                    }
                    emList.Add(em);
                }
            }
            // No same-named method gives null, and exactly one is returned without looking at its
            // parameters.
            if (emList.Count == 0)
            {
                return null;
            }
            else if (emList.Count == 1)
            {
                return emList[0];
            }

            // Parameters are separated by commas; empty parameter text splits into one empty item,
            // which counts as zero parameters.
            string[] parameterAry = parameter.Split(new char[]{','});
            List<EA.Method> funcList = new List<EA.Method>();
            int paraLength = parameterAry.Length;
            if (paraLength == 1 && string.IsNullOrEmpty(parameterAry[0]))
            {
                paraLength = 0;
            }
            foreach (EA.Method em in emList)
            {
                if (em.Parameters.Count == paraLength)
                {
                    funcList.Add(em);
                }
            }
            if (funcList.Count == 0)
            {
                return null;
            }
            else if (funcList.Count == 1)
            {
                return funcList[0];
            }
            foreach (EA.Method em in funcList)
            {
                if (EqualsType(em, parameterAry))
                {
                    return em;
                }
            }
            return null;
        }

        /// <summary>
        /// Each entry must contain a colon, and the type is everything after the first colon; for
        /// example, "count:int" gives "int", which is compared through
        /// FunctionParameter.EqualsType.
        /// </summary>
        public bool EqualsType(EA.Method em, string[] parameterAry)
        {
            if (parameterAry.Length != em.Parameters.Count)
            {
                return false;
            }
            int i = 0;
            foreach (EA.Parameter eaPara in em.Parameters)
            {
                int index = parameterAry[i].IndexOf(':');
                if (index < 0)
                {
                    return false;
                }
                string typeName = parameterAry[i].Substring(index + 1, parameterAry[i].Length - index - 1);
                if (!SYMERIX.UMLProc.FunctionParameter.EqualsType(eaPara.Type, typeName, false))
                {
                    return false;
                }
                i++;
            }
            return true;
        }
    }
}
