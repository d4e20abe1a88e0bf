/*
 * Turns a caret position in a Visual Studio text document into code-model facts. It finds the
 * innermost type and member elements around the caret, builds the type's dotted name including
 * enclosing classes, and produces the member's display name and signature record.
 * GetDocumentTMLinkData finds the elements, and the other methods take the non-null elements it
 * returns. No state is kept between calls.
 */
using System.Collections.Generic;

using EnvDTE;
using EnvDTE80;
using System.Windows.Forms;
using SYMERIX.LinkInterProcess;
using SYMERIX.VSClassStructure;

namespace SYMERIX.VSLinkDataProc
{
    public class VSLinkDataProcess
    {
        /// <summary>
        /// Joins an outer class name and a nested one in GetFullClassName, e.g. Outer and Inner
        /// give Outer.Inner.
        /// </summary>
        public const char _CLASS_CHILD_SEPARATOR = '.';

        #region get vs element
        //
        // 摘要:
        //     選択テキスト配下の要素を返す
        //
        // 戻り値:
        //     選択テキストのCodeElement
        //
        // パラメータ:
        //   dte:
        //     DTE.
        //
        // 例外:
        //   Exception発生
        public static VSLinkData GetDocumentTMLinkData(DTE2 dte)
        {
            TextSelection sel = (TextSelection)dte.ActiveDocument.Selection;
            return GetDocumentTMLinkData(dte, sel);
        }
        //
        // 摘要:
        //     テキスト選択のCodeElementを返す
        //
        // 戻り値:
        //     選択テキストのCodeElement
        //
        // パラメータ:
        //   dte:
        //     DTE.
        //
        //   sel: 
        //     選択テキスト.
        public static VSLinkData GetDocumentTMLinkData(DTE2 dte, TextSelection sel)
        {
            // Kinds are tried in list order and the first lookup that yields an element wins, so
            // Class is tried before Enum, Struct, Interface and Union.
            List<vsCMElement> classKinds = new List<vsCMElement>();
            classKinds.Add(vsCMElement.vsCMElementClass);
            classKinds.Add(vsCMElement.vsCMElementEnum);
            classKinds.Add(vsCMElement.vsCMElementStruct);
            classKinds.Add(vsCMElement.vsCMElementInterface);
            classKinds.Add(vsCMElement.vsCMElementUnion);

            // Member kinds are tried the same way, with Function first, then Property, Attribute
            // and Variable.
            List<vsCMElement> functionMethodKinds = new List<vsCMElement>();
            functionMethodKinds.Add(vsCMElement.vsCMElementFunction);
            functionMethodKinds.Add(vsCMElement.vsCMElementProperty);
            functionMethodKinds.Add(vsCMElement.vsCMElementAttribute);
            functionMethodKinds.Add(vsCMElement.vsCMElementVariable);

            CodeElement classCE = null;
            CodeElement functionmethodCE = null;
            // get_CodeElement throws when the point is outside any element of that kind; each
            // lookup catches it, so the next kind is tried and the element found stays, or null.
            try
            {
                TextPoint aPoint = sel.ActivePoint;
                foreach (vsCMElement type in classKinds)
                {
                    try { classCE = aPoint.get_CodeElement(type); } catch { continue; } // その種類の要素がない位置
                    if (classCE != null)
                    {
                        break;
                    }
                }
                foreach (vsCMElement type in functionMethodKinds)
                {
                    try { functionmethodCE = aPoint.get_CodeElement(type); } catch { continue; } // その種類の要素がない位置
                    if (functionmethodCE != null)
                    {
                        break;
                    }
                }
            }
            catch
            {
                //Nop
            }

            // Even when elements were found, a missing active document or one whose FullName is
            // empty makes this method return null rather than a VSLinkData.
            if (dte.ActiveDocument != null)
            {
                if (string.IsNullOrEmpty(dte.ActiveDocument.FullName))
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            // Either element may be null when the caret lies outside every kind in its list.
            return new VSLinkData { _classElm = classCE, _functionmethodElm = functionmethodCE };
        }
        //
        // 摘要:
        //     クラス名（フル名＋Innerクラス名）
        //
        // 戻り値:
        //     クラス名（フル名＋Innerクラス名）
        //
        // パラメータ:
        //   ce:
        //     CodeElement.
        public static string GetFullClassName(CodeElement ce)
        {
            if (ce == null)
            {
                return null;
            }
            // A function's own name is not a class name, so a function element is first replaced
            // by its containing element, e.g. method Run inside class Inner becomes Inner.
            if (ce.Kind == vsCMElement.vsCMElementFunction)
            {
                ce = ce.Collection.Parent as CodeElement;
                if (ce == null || string.IsNullOrEmpty(ce.Name))
                {
                    return null;
                }
            }

            string fullName = ce.Name;
            CodeElement parentElm = null;
            // Walks outward while each parent is a class and prefixes its name, e.g. Inner in Mid
            // in Outer gives Outer.Mid.Inner. The walk stops at the first non-class parent, such
            // as a namespace, so namespace names are not added.
            while (ce.Collection.Parent != null)
            {
                parentElm = ce.Collection.Parent as CodeElement;
                if (parentElm == null || parentElm.Kind != vsCMElement.vsCMElementClass)
                {
                    break;
                }
                fullName = parentElm.Name + _CLASS_CHILD_SEPARATOR + fullName;
                ce = parentElm;
            }
            return fullName;
        }
        //
        // 摘要:
        //     属性・メソッド名（型付き）
        //
        // 戻り値:
        //     属性・メソッド名（型付き）
        //
        // パラメータ:
        //   ce:
        //     CodeElement.
        public static string GetNameAttributeMethod(CodeElement ce)
        {
            // A variable whose direct parent is an enum (an enum member) is passed with showType
            // true. Other variables get false, and every non-variable kind goes to
            // VSOperationCreater.
            if (ce.Kind == vsCMElement.vsCMElementVariable)
            {
                bool showType = false;
                object parent = ce.Collection.Parent;
                if ((parent != null) && (parent is CodeEnum))
                {
                    showType = true;
                }
                return VSAttributeCreater.GetAttributeName((CodeVariable)ce, showType);
            }
            else
            {
                return VSOperationCreater.GetOperationName(ce);
            }
        }
        //
        // 摘要:
        //     属性・メソッド情報
        //
        // 戻り値:
        //     属性・メソッド情報
        //
        // パラメータ:
        //   ce:
        //     CodeElement.
        public static TMLinkAttribueMethod GetAttributeMethod(CodeElement ce)
        {
            // nonType marks enum members, detected as in GetNameAttributeMethod. It is copied onto
            // the result only when the creator returns one. For kinds other than variable,
            // function or property the creator returns null, and this method returns that null.
            bool nonType = false;
            if (ce.Kind == vsCMElement.vsCMElementVariable)
            {
                object parent = ce.Collection.Parent;
                if ((parent != null) && (parent is CodeEnum))
                {
                    nonType = true;
                }
            }

            TMLinkAttribueMethod attMeth = VSTMLinkAttributeMethodCreator.CreateAttributeMethod(ce);
            if (attMeth != null)
            {
                attMeth._attributeNonType = nonType;
            }
            
            return attMeth;
        }
        #endregion
    }
}
