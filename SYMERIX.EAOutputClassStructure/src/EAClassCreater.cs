/*
 * Walks one element and its nested elements recursively. For the class list type it makes a class
 * node for each class, interface or enumeration, and fills in its attributes and operations
 * through the attribute and operation creators. For the diagram list type it makes nodes for the
 * element's diagrams instead. Nested elements and diagrams receive the chain of enclosing
 * elements, so their names come out qualified, e.g. "Outer.Inner". All nodes, including those of
 * nested elements, go into one flat output list, with this element's own class node first.
 */
using System;
using System.Collections.Generic;
using EA;
using SYMERIX.ClassStructure;
using SYMERIX.EACommon;

namespace SYMERIX.EAOutputClassStructure
{
    public class EAClassCreater : EACreater
    {
        #region  öŒŔľ
        /// <summary>
        /// Placed after each enclosing element's name when a qualified class name is built.
        /// </summary>
        public static readonly string _parentDelimiter = ".";      // e_NameÉtÉHĀ[É}ÉbÉgÇŐÉfÉäÉ~É^
        /// <summary>
        /// Name used when there are no enclosing elements and the element's name is null or empty.
        /// </summary>
        public static readonly string _nameEmptyName = "-";     // ClassNameÅERelationOutputClassNameÇ™ãIƒőźÖĚÛ
        /// <summary>
        /// The element's Abstract text must equal this exactly for the class to be marked abstract.
        /// </summary>
        public static readonly string ABSTRACT_STRING = "true(1)";  // ÉNÉâÉXAbstractĀiOKĀjé∆RESIDENT-1.0ÇŐàŔāŮAbstractñľŹŧÇŐí«ē√

        /// <summary>
        /// Joins "Interface" to an interface's own stereotype.
        /// </summary>
        public static readonly string STEROTYPE_DELIMITER = ",";      // sterotypeÉtÉHĀ[É}ÉbÉgÇŐÉfÉäÉ~É^
        #endregion

        #region ź®ÉüÆ
        /// <summary>
        /// Enclosing elements, outermost first; null for an element taken straight from a package.
        /// </summary>
        private List<Element> _parentList;              // ēŌā^ÉOŹŌŹóÇÃEAElementÉäÉXÉg
        #endregion

        //--------------------------------------------------
        // ÉRÉďÉXÉgÉâÉNÉ^
        //--------------------------------------------------
        public EAClassCreater(object data, EA.ObjectType type, List<Element> parentList)
            : base(data, type)
        {
            _parentList = parentList;
        }

        //--------------------------------------------------
        // ÉNÉâÉXÉäÉXÉgćĚćŐ
        //--------------------------------------------------
        /*!
         * @brief   EA.ElementÉNÉâÉXĀĻEANodeÉNÉâÉXÉŹÉXÉgźŠńĆ
         * @param   cnlType   CreateNodeListInputTypeEnum
         * @note    ó¨ÇŪ
         *          CreateNodeList
         *              IsTargetElementÉ`ÉFÉbÉN
         *              GetClassNameé¨ÇŃÇ‹Ç∑
         *              EAAttributeCreaterÇ∆EAOperationCreaterā”énÇ∑
         *              AddNodeListé¨ÇŃÇ‹Ç∑
         *              CreateNodeListé∆ÇžÇď™ńŠūŔ
         *                  ųŔÉXÉéEANodeÉäÉXÉgė\āĖCreateNodeListÉ`ÉFÉbÉN(ącčAåųŔ)
         */
        public override bool CreateNodeList(CREATENODELIST_TYPE cnlType)
        {
            // çņź¨÷ĶēŪ
            if (_inputType != EA.ObjectType.otElement)
            {
                return false;
            }
            EA.Element eaElem = _input as EA.Element;
            if (eaElem == null)
            {
                return false;
            }

            // ElementěőÉ`ÉFÉbÉX
            // Elements of other types add no node here, yet their diagrams and nested elements
            // are still visited below, so only this block is skipped.
            if (cnlType == CREATENODELIST_TYPE.CLASS && IsTargetElement(eaElem))
            {
                // ClassStructure.ClassåŹź¨
                SYMERIX.ClassStructure.Class cseClass = new SYMERIX.ClassStructure.Class();

                // Name ( ∑"<<äšĆõ>>"Ā¶éwíËÇÁÇĻ )
                cseClass.Name = GetClassName(eaElem.Name);

                // °í
                cseClass.Sterotype = eaElem.StereotypeEx;

                // Abstract
                if (eaElem.Abstract == ABSTRACT_STRING)
                {
                    // Only the exact text ABSTRACT_STRING counts; for example, an element whose
                    // Abstract text is "0" or empty gets false.
                    cseClass.IsAbstract = true;
                }
                else
                {
                    cseClass.IsAbstract = false;
                }

                // Interface
                if (eaElem.Type == "Interface")
                {
                    // An interface keeps its own stereotype behind "Interface". With stereotype
                    // "entity" it ends up as "Interface,entity"; without one it gets just
                    // "Interface".
                    if (cseClass.Sterotype.Length > 0)
                    {
                        string interfaceStereotype = "Interface";
                        interfaceStereotype += STEROTYPE_DELIMITER;
                        interfaceStereotype += cseClass.Sterotype;
                        cseClass.Sterotype = interfaceStereotype;
                    }
                    else
                    {
                        cseClass.Sterotype = "Interface";
                    }
                }

                // Data ( GUIDé∆ElementElementFile(sourcefile)Ā¶ )
                if (Properties.Settings.Default.ENV_SETTING_OUTPUTGUID_CLASS)
                {
                    // The "e" prefix marks an element GUID. This step must come before the source
                    // file step, which appends to whatever Data already holds.
                    cseClass.Data = "e" + eaElem.ElementGUID;
                }

                if (Properties.Settings.Default.ENV_SETTING_OUTPUTSRCFILENAME)
                {
                    // Appends "f" and the source path in braces, e.g. "f{D:\work\A.cs}", after any
                    // GUID text already in Data.
                    cseClass.Data = cseClass.Data + "f" + string.Format("{{{0}}}", GetSrcFileName());
                }

                // Attribute
                EAAttributeCreater eaac = new EAAttributeCreater(_input, _inputType);
                // The attribute creator reads the same element. It returns false when the element
                // has no attributes, and then the class keeps an empty attribute list.
                if (eaac.CreateNodeList(cnlType))
                {
                    cseClass.AddList(eaac.OutputList, cseClass.Attrbute);

                    // Attribute ówŹe
                    Node.SortAllNodeList(cseClass.Attrbute, true);
                }
                eaac = null;

                // Operation
                EAOperationCreater eaoc = new EAOperationCreater(_input, _inputType);
                // Same pattern for operations: an element without methods yields false and nothing
                // is added.
                if (eaoc.CreateNodeList(cnlType))
                {
                    cseClass.AddList(eaoc.OutputList, cseClass.Operation);

                    // Operation ówŹe
                    Node.SortAllNodeList(cseClass.Operation, true);
                }
                eaoc = null;

                // The class node goes in before any diagram or nested nodes, so it comes first in
                // the output list.
                _outputList.Add(cseClass);
            }

            // Parent X EAElement List[NOT null?]
            List<EA.Element> cpList = new List<EA.Element>();
            // A new list is built, so the list held by this creator stays as it was. Each child
            // gets the chain plus this element, e.g. [Outer] becomes [Outer, A] for the children
            // of A.
            if (_parentList != null)
            {
                cpList.AddRange(_parentList);
            }
            cpList.Add(eaElem);

            // EADiagramCreaterÉäÉXÉgé¨āĻŹň·ň◊«
            if (cnlType == CREATENODELIST_TYPE.DIAGRAM)
            {
                // Diagrams of this element are visited only for the diagram list type. Each
                // diagram gets the enclosing chain, so its name can include the element names.
                foreach (Diagram eadiag in eaElem.Diagrams)
                {
                    EADiagramCreater eadc = new EADiagramCreater(eadiag, eadiag.ObjectType, cpList);
                    if (eadc.CreateNodeList(cnlType))
                    {
                        AddNodeList(eadc.OutputList);
                    }
                    eadc = null;
                }
            }

            // EAClassCreaterÉäÉXÉgé¨āĻŹň·ň◊«
            foreach (Element eaelem in eaElem.Elements)
            {
                // EAClassCreaterźŠńĆ
                EAClassCreater eacc = new EAClassCreater(eaelem, EA.ObjectType.otElement, cpList);
                // Nested elements are visited whatever their own type, so a class inside a
                // non-class element still appears. Their nodes are appended flat to this list, not
                // placed inside this class node.
                if (eacc.CreateNodeList(cnlType))
                {
                    AddNodeList(eacc.OutputList);
                }
                eacc = null;
            }

            // Returns true for any element input, even when nothing was added, so callers still
            // merge a list that may be empty.
            return true;
        }


        /*!
         * @brief   ClassNameźŠńĆ[ @parentListā¬ĖŲçņź¨]
         * @param   cName   Á÷ĚÚÇŐEA√x∑ó
         * @return  ClassStructure√x∑ó
         * @note    
         *          ŚŠ)çņź¨ó·
         *              ParentListÇ› "LogicView"
         *              elementñľï—çX "A"
         *              Çłď≤£Ü
         *              ClassNameA   "LogicView.A"
         */
        public string GetClassName(string cName)
        {
            // ParentListť
            if (_parentList == null)
            {
                // ğNameél¨éüŤΩdōű
                if (string.IsNullOrEmpty(cName))
                {
                    // The "-" placeholder applies only without enclosing elements; with a parent
                    // chain, an empty name gives a name that ends in the delimiter.
                    return _nameEmptyName;
                }

                return cName;
            }

            // 1NameSpaceÉä <ķ >
            string cnsName = string.Empty;
            // Each enclosing name is followed by the delimiter, e.g. [LogicView, A] and "B" give
            // "LogicView.A.B".
            foreach (Element e in _parentList)
            {
                cnsName += e.Name;
                cnsName += _parentDelimiter;
            }

            // 2 Name÷ Ķ
            cnsName += cName;

            return cnsName;
        }

        /*!
         * @brief   èĻōŪEAElementõĘ›|
         * @param   element   EA.Element÷Ń›ŻÕÑ
         * @retval   true   õ‘’Óź§AElementõĘźť¬
         * @retval   false   õ‘’Óź§×‚‚AElementõĘźť¬
         * @note    EA.ElementType.Class
         *          EA.ElementType.Interface
         *          EA.ElementType.Enumeration
         */
        public static bool IsTargetElement(EA.Element element)
        {
            //@Element.Type
            switch (element.Type)
            {
                // Only these three element types become class nodes; the comparison is exact and
                // case-sensitive.
                case "Class":
                case "Interface":
                case "Enumeration":
                    return true;

                default:
                    return false;
            }
        }

        /*!
         * @brief   SrcFileNameźŠńĆ
         * @return   soucefile:à ĖOÁśźŠńĆōKΩ
         */
        public string GetSrcFileName()
        {
            // Reads the same input as CreateNodeList; a non-element input yields an empty string.
            EA.Element element = _input as EA.Element;
            if (element == null)
            {
                return string.Empty;
            }

            string soucefile = element.Genfile;
            // á‹√ mÕw≤äxÀā|j
            if (Properties.Settings.Default.ENV_SETTING_OUTPUTSRCFILENAME_LOCALPATH == false)
            {
                // When the local-path setting is false, a "%ID%" placeholder in the generated file
                // path is resolved through the paths file, so "%SRC%\A.cs" may become
                // "D:\work\A.cs". When the setting is true, the raw path is kept.
                soucefile = EALocalPath.GetLocalPathAddaptFileName(soucefile);
            }

            return soucefile;
        }
    }
}
