/*
 * Searches namespaces for the keyword's namespace path, then hands over to VSClassFinder for the
 * types inside it. It mirrors the class finder: CheckName compares the parent namespaces plus the
 * current one against the key's namespace segments. A partial match recurses into child
 * namespaces, and a full match either returns the namespace or searches its types.
 */
using System.Collections.Generic;
using EnvDTE;

namespace SYMERIX.VSClassFinder
{
    public class VSNameSpaceFinder : VSFinder
    {
        /// <summary>
        /// 親のリスト
        /// </summary>
        List<CodeElement> _parentList;

        public VSNameSpaceFinder(EnvDTE.CodeElement data, List<CodeElement> parentList)
            : base(data)
        {
            _parentList = parentList;
        }

        public override object FindNode(VSFindKeyword key)
        {
            if (_input == null || key == null)
            {
                return null;
            }

            EnvDTE.CodeElement pce = _input as EnvDTE.CodeElement;
            if (pce == null)
            {
                return null;
            }

            bool findNameSpace = true;
            bool findClass = true;

            // With no namespace key both flags stay true, so nested namespaces and then the types
            // at this level are all searched.
            if (key._nsNameList != null)
            {
                int checkRet = VSClassFinder.CheckName(key._nsNameList, pce, _parentList);
                if (checkRet > 0)
                {
                    // The namespace itself is returned only when the key names nothing below it.
                    if (key._attributeName == null && key._methodName == null && key._classNameList == null)
                    {
                        // 属性・メソッドが指定されてない。見つかったので返す
                        return _input;
                    }
                    else
                    {
                        // クラス・属性・メソッドが指定されているので子クラスを辿る
                        findNameSpace = false;
                        findClass = true;
                    }
                }
                else if (checkRet == 0)
                {
                    // On a partial match only child namespaces can complete the path, so the types
                    // at this level are skipped.
                    findNameSpace = true;
                    findClass = false;
                }
                else
                {
                    return null;
                }
            }

            if (findNameSpace)
            {
                // The child sees the parent chain plus this namespace, so a key [A, B] matches
                // namespace B inside A.
                List<EnvDTE.CodeElement> parentList = new List<EnvDTE.CodeElement>();
                if (_parentList != null)
                {
                    parentList.AddRange(_parentList);
                }
                parentList.Add(pce);

                // 子名前空間を調査する
                foreach (EnvDTE.CodeElement ce in CodeElements)
                {
                    if (ce.Kind == vsCMElement.vsCMElementNamespace)
                    {
                        VSNameSpaceFinder nf = new VSNameSpaceFinder(ce, parentList);
                        object ret = nf.FindNode(key);
                        if (ret != null)
                        {
                            return ret;
                        }
                    }
                }
            }

            if (findClass)
            {
                // 子クラスを調査する
                foreach (EnvDTE.CodeElement ce in CodeElements)
                {
                    if (VSClassFinder.CheckClassType(ce))
                    {
                        // Types start with a null parent chain, so the class path is matched from
                        // the first type below the namespace and does not include namespace names.
                        VSClassFinder cf = new VSClassFinder(ce, null);
                        object ret = cf.FindNode(key);
                        if (ret != null)
                        {
                            return ret;
                        }
                    }
                }
            }

            return null;
        }
    }
}
