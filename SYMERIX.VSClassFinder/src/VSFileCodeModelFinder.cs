/*
 * Searches a Visual Studio file code model for the node that matches a keyword. Each top-level
 * element is handed to a namespace finder or a class finder, and the first non-null result is
 * returned. If none matches, the whole file is searched by attribute name and then by method name.
 */
using EnvDTE;
using SYMERIX.UMLProc;

namespace SYMERIX.VSClassFinder
{
    public class VSFileCodeModelFinder
    {
        private FileCodeModel _input { get; set; }
       

        public CodeElements CodeElements
        {
            get
            {
                return _input.CodeElements;
            }
        }


        public VSFileCodeModelFinder(FileCodeModel data)
        {
            _input = data;
           
        }

        /// <summary>
        /// Returns null when the model or key is null, or when no finder matches. Earlier searches
        /// take priority over later ones.
        /// </summary>
        public object FindNode(VSFindKeyword key)
        {
            if (_input == null || key == null)
            {
                return null;
            }


            foreach (CodeElement element in CodeElements)
            {

                // The continue stops a namespace element from also being tested as a class.
                if (element.Kind == vsCMElement.vsCMElementNamespace)
                {
                    VSNameSpaceFinder finder = new VSNameSpaceFinder(element, null);
                    var target = finder.FindNode(key);

                    if (target != null)
                    {
                        return target;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (VSClassFinder.CheckClassType(element) == true)
                {
                    VSClassFinder c = new VSClassFinder(element, null);
                    var target = c.FindNode(key);

                    if (target != null)
                    {
                        return target;
                    }
                }
            }




            // Runs only after no top-level element matched, and an empty attribute name skips this
            // search.
            if (string.IsNullOrEmpty(key._attributeName) == false)
            {
                var attributeFinder = new VSAttributeFinder(_input);
                var attributeTarget = attributeFinder.FindNode(key);

                if (attributeTarget != null)
                {
                    return attributeTarget;
                }
            }

            if (string.IsNullOrEmpty(key._methodName) == false)
            {
                var functionFinder = new VSFunctionFinder(_input);
                var functionTarget = functionFinder.FindNode(key);

                if (functionTarget != null)
                {
                    return functionTarget;
                }
            }

            return null;
        }
    }
}
