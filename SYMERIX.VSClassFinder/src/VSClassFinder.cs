/*
 * Walks nested type declarations to find the type named by the keyword's class path, then hands
 * off to a member finder for an attribute or method. Each finder holds one code element plus the
 * list of enclosing types above it. CheckName compares that path against the key's dotted class
 * segments and reports a full, partial or failed match. A partial match recurses into child types
 * with the current element appended to the parent list. A full match either returns the type or
 * searches its members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using SYMERIX.UMLProc;

namespace SYMERIX.VSClassFinder
{
    public class VSClassFinder : VSFinder
    {
        /// <summary>
        /// 親のリスト
        /// </summary>
        List<CodeElement> _parentList;

        public VSClassFinder(EnvDTE.CodeElement data, List<CodeElement> parentList)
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

            // Without a class path both flags stay true, so every nested type is searched first
            // and then this type's own members.
            bool findClass = true;
            bool findField = true;

            if (key._classNameList != null)
            {
                int checkRet = CheckName(key._classNameList, pce, _parentList);
                if (checkRet > 0)
                {
                    if (key._attributeName == null && key._methodName == null)
                    {
                        // 属性・メソッドが指定されてない。見つかったので返す
                        return _input;
                    }
                    else
                    {
                        // 属性・メソッドが指定されているのでクラスのメンバーを辿る
                        findClass = false;
                        findField = true;
                    }
                }
                else if (checkRet == 0)
                {
                    // Only a prefix of the key path matched, so the target lies in a nested type
                    // and this type's members are not searched.
                    findClass = true;
                    findField = false;
                }
                else
                {
                    return null;
                }
            }

            if (findClass)
            {
                // A fresh list is built at each level so sibling branches do not share the
                // appended element, and each child sees the full path down to this type.
                List<EnvDTE.CodeElement> parentList = new List<EnvDTE.CodeElement>();
                if (_parentList != null)
                {
                    parentList.AddRange(_parentList);
                }
                parentList.Add(pce);

                // 子クラスを調査する
                foreach (EnvDTE.CodeElement ce in CodeElements)
                {
                    if (CheckClassType(ce))
                    {
                        // The first non-null result from any nested type ends the search, in
                        // enumeration order.
                        VSClassFinder cf = new VSClassFinder(ce, parentList);
                        object ret = cf.FindNode(key);
                        if (ret != null)
                        {
                            return ret;
                        }
                    }
                }
            }

            if (findField)
            {
                VSFinder vf;
                // An attribute name takes priority; otherwise the function finder runs with
                // whatever method name the key holds.
                if (key._attributeName != null)
                {
                    vf = new VSAttributeFinder(_input);
                }
                else
                {
                    vf = new VSFunctionFinder(_input);
                }
                object ret = vf.FindNode(key);
                if (ret != null)
                {
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// 名前をチェックする
        /// </summary>
        /// <param name="nsKeyNameList">名前空間のリスト</param>
        /// <param name="input">CodeElement</param>
        /// <param name="parentList">親のCodeElementリスト</param>
        /// <returns>-1:該当しない、0:完全ではなかった、1:完全一致</returns>
        public static int CheckName(List<string> nsKeyNameList, CodeElement input, List<CodeElement> parentList)
        {
            // Builds the element's full path; for example, parents [Outer, Mid] and input Inner
            // give [Outer, Mid, Inner].
            string[] pathNames;
            int idx = 0;
            if (parentList == null)
            {
                pathNames = new string[1];
                pathNames[0] = input.Name;
            }
            else
            {
                pathNames = new string[parentList.Count + 1];
                foreach (CodeElement p in parentList)
                {
                    pathNames[idx] = p.Name;
                    ++idx;
                }
                pathNames[idx] = input.Name;
            }

            // With equal lengths every segment must match exactly: key [Outer, Mid, Inner] against
            // that path returns 1, while key [Outer, X, Inner] returns -1.
            if (nsKeyNameList.Count == pathNames.Length)
            {
                // 要素数が同じ場合、完全に名前が一致しているかをチェックし、一致していればOKとする
                idx = 0;
                foreach (string keyname in nsKeyNameList)
                {
                    if (!keyname.Equals(pathNames[idx]))
                    {
                        return -1;
                    }
                    idx++;
                }
                return 1;
            }
            else if (pathNames.Length < nsKeyNameList.Count)
            {
                // keyのほうが要素数が多い場合、解析中の要素数まで調べあげて一致していれば
                // 途中まで一致とする
                idx = 0;
                // When the key is longer than the path, only the first pathNames.Length segments
                // are compared, so key [Outer, Mid, Inner] against path [Outer, Mid] returns 0,
                // meaning search deeper.
                foreach (string keyname in nsKeyNameList)
                {
                    if (!keyname.Equals(pathNames[idx]))
                    {
                        return -1;
                    }
                    idx++;
                    if (pathNames.Length <= idx)
                    {
                        break;
                    }
                }
                return 0;
            }
            // A key shorter than the path cannot match this element or anything below it, so the
            // caller abandons this branch.
            return -1;
        }

        /// <summary>
        /// クラスかどうかのチェック
        /// </summary>
        /// <param name="ce">CodeElement</param>
        /// <returns>true:クラス、false:クラスではない</returns>
        public static bool CheckClassType(CodeElement ce)
        {
            // クラス、インターフェース、構造体、enum、unionをクラスとしてみる
            if (ce.Kind == vsCMElement.vsCMElementClass ||
                ce.Kind == vsCMElement.vsCMElementInterface ||
                ce.Kind == vsCMElement.vsCMElementStruct ||
                ce.Kind == vsCMElement.vsCMElementEnum ||
                ce.Kind == vsCMElement.vsCMElementUnion
                )
            {
                return true;
            }

            return false;
        }
    }
}
