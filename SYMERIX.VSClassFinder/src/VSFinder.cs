/*
 * Base for the finders: it stores the element being searched and exposes that element's children
 * uniformly, whether the element is a namespace, a whole code model, a single file's code model or
 * a plain code element. Subclasses implement FindNode and return null when nothing matches.
 */
using EnvDTE;

namespace SYMERIX.VSClassFinder
{
    public abstract class VSFinder
    {
        protected object _input;

        public abstract object FindNode(VSFindKeyword key);

        public VSFinder(object element)
        {
            _input = element;
        }

        public EnvDTE.CodeElements CodeElements
        {
            get
            {
                // The checks run in order and the first matching type decides which collection is
                // returned; any other input yields null.
                if (_input is EnvDTE.CodeNamespace)
                {
                    return ((EnvDTE.CodeNamespace)_input).Members;
                }
                if (_input is EnvDTE.CodeModel)
                {
                    return ((EnvDTE.CodeModel)_input).CodeElements;
                }
                if (_input is EnvDTE.FileCodeModel)
                {
                    return ((EnvDTE.FileCodeModel)_input).CodeElements;
                }
                if (_input is EnvDTE.CodeElement)
                {
                    if (((EnvDTE.CodeElement)_input).Children != null)
                    {
                        return ((EnvDTE.CodeElement)_input).Children;
                    }
                }
                return null;
            }
        }
    }
}
