/*
 * Pairs the enclosing type and member code elements found at a caret.
 */
using EnvDTE;
using EnvDTE80;

namespace SYMERIX.VSLinkDataProc
{
    public class VSLinkData
    {
        public CodeElement _classElm;
        public CodeElement _functionmethodElm;
    }
}
