/*
 * Locates a class, attribute or method inside an EA element tree from a textual key. EAFindKeyword
 * splits dotted class names into segment lists and sorts the trailing member name into attribute
 * or method. EAClassFinder walks child elements recursively and carries the chain of ancestor
 * elements, so CheckName can compare the whole dotted path with the key. It then hands the matched
 * element to EAAttributeFinder or EAFunctionFinder for the member lookup. Every finder keeps the
 * element it searches in the EAFinder base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYMERIX.UMLProc;
using EA;

namespace SYMERIX.EAGUIDLink
{
    /// <summary>
    /// Looks up an attribute on one element only; it does not descend into nested elements.
    /// </summary>
    public class EAAttributeFinder : EAFinder 
    {
        public EAAttributeFinder(EA.Element data) : base(data)
        {
            // none
        }

        public override object FindNode(EAFindKeyword key)
        {
            if (_input == null || key== null)
            {
                return null;
            }
            // The bare name comes from AttributeProc.GetAttributeName, and a null result ends the
            // search before any attribute is examined.
            string attributeName = AttributeProc.GetAttributeName(key._attributeName);
            if (attributeName == null)
            {
                return null;
            }
            // The first attribute whose name matches by case-sensitive ordinal comparison wins, so
            // later duplicates are never returned.
            foreach (EA.Attribute attr in ((EA.Element)(_input)).Attributes)
            {
                if (attributeName.Equals(attr.Name))
                {
                    return attr;
                }
            }   
            return null;
        }
    }

    public class EAClassFinder : EAFinder 
    {
        /// <summary>
        /// Ancestors of _input from the outermost down, or null at the search root; CheckName puts
        /// their names in front of _input's name.
        /// </summary>
        List<EA.Element> _parentList = null;

        public EAClassFinder(EA.Element data, List<EA.Element> parentList) : base(data)
        {
            _parentList = parentList;
        }

        public override object FindNode(EAFindKeyword key)
        {
            if (_input == null || key == null)
            {
                return null;
            }
            bool sameChildFlag = true;
            bool attrFuncFlag = true;

            // With no class name in the key both flags stay true, so every nested element is
            // searched first and then _input's own members.
            if (key._classNameList != null)
            {
                int sts = EAClassFinder.CheckName(key._classNameList, (EA.Element)_input, _parentList);
                // A full match returns the class itself, or, when a member is named, limits the
                // search to this class's members. A partial match means the key continues below,
                // so only children are searched. No match prunes this whole subtree.
                if (sts > 0)
                {
                    if (key._attributeName == null && key._methodName == null)
                    {
                        return _input;
                    }
                    attrFuncFlag = true;
                    sameChildFlag = false;
                }
                else if (sts == 0)
                {
                    sameChildFlag = true;
                    attrFuncFlag = false;
                }
                else 
                {
                    return null;
                }
            }

            if (sameChildFlag)
            {
                // All children receive this one list, but each copies it before adding itself, so
                // siblings all see the same unchanged ancestor chain.
                List<EA.Element> parentList = new List<EA.Element>();
                if (_parentList != null)
                {
                    parentList.AddRange(_parentList);
                }
                parentList.Add((EA.Element)_input);
                // Depth-first: the first child subtree that yields a result wins, before this
                // element's own members are checked.
                foreach (EA.Element eachData in this.Collection)
                {
                    EAClassFinder find = new EAClassFinder(eachData, parentList);
                    object obj = find.FindNode(key);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }

            if (attrFuncFlag)
            {
                EAFinder find = null;
                if (key._attributeName != null)
                {
                    find = new EAAttributeFinder((EA.Element)_input);
                    
                }
                else 
                {
                    // key._methodName != null
                    find = new EAFunctionFinder((EA.Element)_input);
                }
                object obj = find.FindNode(key);
                if (obj != null)
                {
                    return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only the members of _input, with no class-name check and no descent into child
        /// elements.
        /// </summary>
        public object FindAttributeFunction(EAFindKeyword key)
        {
            EAFinder find;
            if (key._attributeName != null)
            {
                find = new EAAttributeFinder((EA.Element)_input);

            }
            else
            {
                // key._methodName != null
                find = new EAFunctionFinder((EA.Element)_input);
            }
            return find.FindNode(key);
        }

        //  1 : full match
        //  0 : partial match
        // -1 : no match
        public static int CheckName(List<string> nsKeyNameList, EA.Element input, List<EA.Element> parentList)
        {
            // Builds the candidate path from the ancestor names plus _input's name; for example,
            // parents Outer and Mid with input Inner give [Outer, Mid, Inner].
            string[] nsNameAry;
            int index = 0;
            if (parentList == null)
            {
                nsNameAry = new string[]{input.Name};
            }
            else
            {
                nsNameAry = new string[parentList.Count + 1];
                foreach (EA.Element element in parentList)
                {
                    nsNameAry[index] = element.Name;
                    index++;
                }
                nsNameAry[index] = input.Name;
            }
            // Equal lengths need every segment to be equal: key [A, B] against path [A, B] gives
            // 1, and against [A, C] gives -1.
            if (nsKeyNameList.Count == nsNameAry.Length)
            {
                index = 0;
                foreach (string keyName in nsKeyNameList)
                {
                    if (!keyName.Equals(nsNameAry[index]))
                    {
                        return -1;
                    }
                    index++;
                }
                return 1;
            }
            else if (nsNameAry.Length > nsKeyNameList.Count)
            {
                // A path deeper than the key can never match; for example, path [A, B, C] against
                // key [A, B] gives -1.
                return -1;
            }
            else
            {
                // A shorter path must be a prefix of the key: path [A] against key [A, B] compares
                // only A and returns 0, so the search goes on into the children.
                index = 0;
                foreach (string keyName in nsKeyNameList)
                {
                    if (!keyName.Equals(nsNameAry[index]))
                    {
                        return -1;
                    }
                    index++;
                    if (nsNameAry.Length <= index)
                    {
                        break;
                    }
                }
                return 0;
            }
        }
    }
    public abstract class EAFinder 
    {
        protected object _input;

        public abstract object FindNode(EAFindKeyword key);

        public EAFinder(object element)
        {
            _input = element;
        }

        /// <summary>
        /// The child elements of _input when it is an EA.Element, otherwise null.
        /// </summary>
        public EA.Collection Collection
        {
            get
            {
                if (_input is EA.Element)
                {
                    return ((EA.Element)_input).Elements;
                }
                return null;
            }
        }
    }

    public class EAFindKeyword 
    {
        public const char _SEPARATE_KEY = '.';
        public List<string> _nsNameList = null;
        public List<string> _classNameList = null;
        public string _attributeName  = null;
        public string _methodName = null;

        /// <summary>
        /// Null or empty arguments leave their fields null; for example, className "Outer.Inner"
        /// gives [Outer, Inner], while an empty className keeps _classNameList null.
        /// </summary>
        public EAFindKeyword(string nsName, string className, string attributeMethod)
        {
            if (!string.IsNullOrEmpty(nsName))
            {
                _nsNameList = new List<string>();
                _nsNameList.AddRange(nsName.Split(new char[] { _SEPARATE_KEY }));
            }
            if (!string.IsNullOrEmpty(className))
            {
                _classNameList = new List<string>();
                _classNameList.AddRange(className.Split(new char[] { _SEPARATE_KEY }));
            }
            // At most one of _attributeName and _methodName is set. AttributeProc.IsAttribute
            // decides which, and any text it rejects is taken as a method name.
            if (!string.IsNullOrEmpty(attributeMethod))
            {
                if (!AttributeProc.IsAttribute(attributeMethod))
                {
                    _methodName = attributeMethod;
                }
                else
                {
                    _attributeName = attributeMethod;
                }
            }
        }

        /// <summary>
        /// Compares only the last class segment, so the key "Outer.Inner" matches an element named
        /// Inner; returns false when no class name was given.
        /// </summary>
        public bool TailClassNameEquals(string className)
        {
            if (_classNameList == null)
            {
                return false;
            }
            if (_classNameList.Count == 0)
            {
                return false;
            }
            return _classNameList[_classNameList.Count - 1].Equals(className);
        }
    }
}
