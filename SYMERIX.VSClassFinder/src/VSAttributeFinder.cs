/*
 * Finds a variable member of the wrapped element by attribute name: AttributeProc reduces the
 * keyword's attribute text to a name, and the first variable child whose name matches is returned,
 * or null if none does.
 */
using System;
using EnvDTE;
using SYMERIX.UMLProc;

namespace SYMERIX.VSClassFinder
{
    public class VSAttributeFinder : VSFinder
    {
        public VSAttributeFinder(object data)
            : base(data)
        {

        }

        public override object FindNode(VSFindKeyword key)
        {
            if (_input == null || key == null)
            {
                return null;
            }

            string aname = AttributeProc.GetAttributeName(key._attributeName);
            if (aname == null)
            {
                return null;
            }

            // Only variable elements are compared, using exact string equality, and the first hit
            // in enumeration order wins.
            foreach (EnvDTE.CodeElement ce in CodeElements)
            {
                if (ce.Kind == vsCMElement.vsCMElementVariable)
                {
                    if (aname.Equals(ce.Name))
                    {
                        return ce;
                    }
                }
            }

            return null;
        }
    }
}
