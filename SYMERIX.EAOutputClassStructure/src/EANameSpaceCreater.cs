/*
 * Turns one package into a namespace node that holds the class nodes of its elements or diagrams.
 * It then recurses into sub-packages, passing the chain of enclosing packages so their names come
 * out qualified. Tagged values on the package's element switch parts of this off: one skips the
 * package and everything below it, one skips its sub-packages, one skips its own elements and
 * diagrams, and one folds the classes of sub-packages into this namespace instead of listing them
 * as separate namespaces. The output is a flat list in which descendant namespaces come before
 * this package's own, and a namespace without classes is left out.
 */
using System;
using System.Collections.Generic;
using EA;
using SYMERIX.ClassStructure;
using SYMERIX.EACommon;

namespace SYMERIX.EAOutputClassStructure
{
    public class EANameSpaceCreater : EACreater
    {
        #region  öŒŔľ
        /// <summary>
        /// Placed after each enclosing package name, or used as a format string when
        /// _parentDelimiterFormat is true.
        /// </summary>
        public static string _parentDelimiter = ".";          // e_NameÉtÉHĀ[É}ÉbÉgÇŐÉfÉäÉ~É^
        public static bool _parentDelimiterFormat = false; // e_NameÉtÉHĀ[É}ÉbÉgé_ČłăLźśé¨true
        /// <summary>
        /// Tag names compared exactly against each tagged value's name; being static and public,
        /// they apply to every package visited.
        /// </summary>
        public static string _unLoadPackageTag = string.Empty;       // _UNLOADPACKAGE_TAG
        public static string _unLoadSubPackageTag = string.Empty;    // _UNLOAD_SUBPACKAGE_TAG
        public static string _nonNameSubPackageTag = string.Empty;   // _NON_NAME_SUBPACKAGE_TAG
        public static string _unLoadPackageElementTag = string.Empty; // _UNLOADPACKAGEELEMENT_TAG
        /// <summary>
        /// Name given to a package visited with no parent list, in place of its own name.
        /// </summary>
        public static readonly string _rootNameSpaceName = "-";    // à_Namespaceáé-á..AMājśŌ.Name¬RĪ∆RĕK}Á¬Ś
        #endregion

        #region ź®ÉüÆ
        /// <summary>
        /// Enclosing packages, outermost first; null for the package where the walk starts.
        /// </summary>
        private List<Package> _parentList;              // ēŌā^ÉOŹŌŹóÇÃEAElementÉäÉXÉg
        #endregion

        //--------------------------------------------------
        // ÉRÉďÉXÉgÉâÉNÉ^
        //--------------------------------------------------
        public EANameSpaceCreater(object data, EA.ObjectType type, List<Package> parentList)
            :base(data, type)
        {
            _parentList = parentList;
        }

        //--------------------------------------------------
        // ÉNÉâÉXÉäÉXÉgćĚćŐ
        //--------------------------------------------------
        /*!
         * @brief   EA.PackageÉNÉâÉXĀĻEANodeÉNÉâÉXÉŹÉXÉgźŠńĆ
         * @param   cnlType   CreateNodeListInputTypeEnum
         */
        public override bool CreateNodeList(CREATENODELIST_TYPE cnlType)
        {
            // EAPackageČ^Ā©Ā«ĀłĀ§
            if (_inputType != EA.ObjectType.otPackage)
            {
                return false;
            }
            EA.Package eaPckg = _input as EA.Package;
            if (eaPckg == null)
            {
                return false;
            }

            // ūŌŹóť¬TaggedValueÉ`ÉFÉbÉXĀiT-UNLOADSUBPACKAGEĀjĀiT-NONNAMESUBPKGĀj
            // ÉpÉbÉPÁ[ÉWElementĀiT-UNLOADPKG.Element.NONNAMEPKG)ÉoÉx¶
            bool unLoadSub = false;
            bool nonNameSub = false;
            bool unLoadElement = false;
            // The checks are exclusive and run in this order, so a tag matching the folding name
            // is never tested against the others. A matching unload tag ends the call at once,
            // with no node and no recursion, even if other flags were already set.
            foreach (EA.TaggedValue tv in eaPckg.Element.TaggedValuesEx)
            {
                // tvŚH°ĀTAGG_NONNAMEPKG
                if (_nonNameSubPackageTag.Equals(tv.Name))
                {
                    nonNameSub = true;
                }
                else if (_unLoadPackageTag.Equals(tv.Name))
                {
                    // tvŚH°ĀTAGG_UNLOADPKG
                    return false;
                }
                // tvŚH°ĀTAGG_UNLOADSUBPACKAGE
                else if (_unLoadSubPackageTag.Equals(tv.Name))
                {
                    unLoadSub = true;
                }
                // tvŚH°ĀTAGG_UNLOADPKG.Element.NONNAMEPKG
                else if (_unLoadPackageElementTag.Equals(tv.Name))
                {
                    unLoadElement = true;
                }
            }

            // ClassStructure.NameSpaceåŹź¨
            SYMERIX.ClassStructure.NameSpace cseNameSpace = new SYMERIX.ClassStructure.NameSpace();

            // Name
            cseNameSpace.Name = GetNameSpaceName(eaPckg.Name);

            // Stereotype
            cseNameSpace.Sterotype = eaPckg.StereotypeEx;

            // 2013-02-28 OutputGUIDź›íŤĄ
            bool isOutputGuid = false;
            // GUID output depends on the list type: the package setting applies to class lists,
            // the diagram-package setting to diagram lists, and any other value gets no GUID.
            switch (cnlType)
            {
                case CREATENODELIST_TYPE.CLASS:
                    if (Properties.Settings.Default.ENV_SETTING_OUTPUTGUID_PACKAGE)
                    {
                        isOutputGuid = true;
                    }
                    break;
                case CREATENODELIST_TYPE.DIAGRAM:
                    if (Properties.Settings.Default.ENV_SETTING_OUTPUTGUID_DIAGRAMPKG)
                    {
                        isOutputGuid = true;
                    }
                    break;
            }
            if (isOutputGuid)
            {
                // The "p" prefix marks a package GUID.
                cseNameSpace.Data = "p" + eaPckg.PackageGUID;
            }
             
             // package╣unload╣▐╣л─╜
               if (unLoadElement == false)
               {
                   // DiagramÆŪŖrElementé¨ōKΩ
                   if (cnlType == CREATENODELIST_TYPE.DIAGRAM)
                   {
                       // EADiagramCreaterÉäÉXÉgŠŌ·ň◊«
                       foreach (Diagram eadiag in eaPckg.Diagrams)
                       {
                           // Reached only when the element-skipping tag is absent. Package
                           // diagrams get no element chain, so their names are not qualified by
                           // element names.
                           EADiagramCreater eadc = new EADiagramCreater(eadiag, eadiag.ObjectType, null);
                           if (eadc.CreateNodeList(cnlType))
                           {
                               // Diagram nodes are stored as classes of this namespace.
                               cseNameSpace.AddList(eadc.OutputList, cseNameSpace.Class);
                           }
                           eadc = null;
                       }
                   }

                   // EAClassCreaterÉäÉXÉgŠŌ·ň◊«
                   foreach (Element eaelem in eaPckg.Elements)
                   {
                       // EAClassCreaterźŠńĆ
                       EAClassCreater eacc = new EAClassCreater(eaelem, eaelem.ObjectType, null);
                       // Each element creator gets a null chain, so top-level element names stay
                       // unqualified while nested ones become "Outer.Inner". An object whose type
                       // is not element returns false and adds nothing.
                       if (eacc.CreateNodeList(cnlType))
                       {
                           // The element creator's list is flat, so nested classes land beside
                           // their outer class in this namespace.
                           cseNameSpace.AddList(eacc.OutputList, cseNameSpace.Class);
                       }
                       eacc = null;
                   }
               }

            // Parent X EAPackage List[NOT null?]
            List<EA.Package> cpkgList = new List<EA.Package>();
            // With a null parent list this stays empty and the package itself is not added, so a
            // direct child is named just "A" and a grandchild "A.B". Otherwise the chain is copied
            // and extended by this package.
            if (_parentList != null)
            {
                cpkgList.AddRange(_parentList);
                cpkgList.Add(eaPckg);
            }

            // 2013-02-28 package√╣unload√╣▐√л─╜
            // EAPackageÉäÉXÉgé¨
            if (unLoadSub == false)
            {
                // Skipped entirely when the sub-package tag is set.
                foreach (EA.Package pckg in eaPckg.Packages)
                {
                    // EANameSpaceCreaterźŠńĆ
                    EANameSpaceCreater eancc = new EANameSpaceCreater(pckg, EA.ObjectType.otPackage, cpkgList);
                    if (eancc.CreateNodeList(cnlType))
                    {
                        // ĒÚÖŗ§
                        // é‹éĹé≥éŔéŮÉfÉrÉ¨É`ýxęž
                        // êžxÆěŞâĶąŔ
                        // Ē≥ź„ĖÚ√Ę¬’ĹņüŚĕŁ‡≥ĹŹÚ∆¬Ō¬ĀĭäĢ——ōĻīŃéĆ√dźœ ś
                        // ź∂∆áé≥éŔé»éĘāŲéņë∂ź›
                        if (nonNameSub == false)
                        {
                            // Without folding, every node the child produced, its own namespace
                            // and its descendants' namespaces, is appended here ahead of this
                            // package's namespace.
                            AddNodeList(eancc.OutputList);
                        }

                        // ź∂ é§é‹éĹ(PKGēN)ÉüÆěŽ§=√Ę√Įørēŗé√dźœ ś
                        // °Ś√•√ü/ź›íŤāŤź~e≠Ý
                        // •ťžń éŪā
                        // ź∂āťé¨ENoÉ~Ée¡EANPackageź∂Ī”Ü€Ē$NameSpace
                        else if (cseNameSpace != null)
                        {
                            // With folding, classes from each child namespace are merged into this
                            // namespace and any bare class node is added directly; other node
                            // kinds are dropped. Because the child's list already holds its
                            // descendants' namespaces, classes from every level below are merged.
                            foreach (INode cn in eancc.OutputList)
                            {
                                if (cn is SYMERIX.ClassStructure.NameSpace)
                                {
                                    SYMERIX.ClassStructure.NameSpace outputNs = (SYMERIX.ClassStructure.NameSpace)cn;
                                    // ClassStructure.namespace.classĚŗź«ĎĹŠćÚź¨
                                    foreach (string classNameStr in outputNs.Class.Keys)
                                    {
                                        if (classNameStr != null)
                                        {
                                            // Empty class lists in a child namespace are skipped.
                                            if (outputNs.Class[classNameStr].Count > 0)
                                            {
                                                // Add ClassStructure.namespace.class
                                                cseNameSpace.AddList(outputNs.Class[classNameStr], cseNameSpace.Class);
                                            }
                                        }
                                    }
                                }
                                // z√•√ü‚Ü√│¬é√ı¬∑/:
                                else if (cn is SYMERIX.ClassStructure.Class)
                                {
                                    cseNameSpace.Add(cn, cseNameSpace.Class);
                                }
                            }

                        }
                    }
                    eancc = null;
                }
            }

            // Ó─é㜉Ól÷Ý
            if (cseNameSpace.Class.Count == 0)
            {
                // A package whose namespace ends up with no classes adds no node, though its
                // descendants' namespaces may already be in the output list.
                cseNameSpace = null;
            }
            else
            {
                // Classes are sorted before the namespace is appended, so it comes last in the
                // list.
                Node.SortAllNodeList(cseNameSpace.Class, true);
                _outputList.Add(cseNameSpace);
            }

            // Returns true when any node was produced, this namespace or a descendant's; a package
            // with only sub-packages that hold classes still returns true.
            if (_outputList.Count == 0)
            {
                return false;
            }
            return true;
        }

        /*!
         * @brief   NameSpaceNameźŠńĆ
         * @param   pkName   Á÷ĚÚÇŐEA√x∑ó
         * @return  ClassStructure√x∑ó
         * @note    
         *          Ś·) çņź¨ó·
         *              ParentListÇ› "LogicView"
         *              elementñľ¬ "A"
         *              Ļ»ÉÁ ÉóÈNNSģý"NS"
         *              NameSpaceName  "LogicView.A.NS"
         */
        public string GetNameSpaceName(string pkName)
        {
            // UMLDiagramÇţ√ĮnameńěēĪJ®ńState
            if (_parentList == null)
            {
                // ďRMahe•. ó˚∑°í≈ "~p_nameésnameěྨ ┘(p_nameTřéý)"no ö®ńý≤ěņ≥
                if (_parentDelimiterFormat)
                {
                    // For a root package, "-" replaces the package name; in format mode it is
                    // passed through the delimiter format.
                    return string.Format(_parentDelimiter, _rootNameSpaceName);
                }

                return _rootNameSpaceName;
            }

            // 1NameSpaceÉäÉXÉgĀú"aaa.bbb".. = NamespaceźŠńĆ
            string cnsName = string.Empty;
            // foramtēŤíËé¨
            if (_parentDelimiterFormat)
            {
                // Format mode formats the package's own name too, so with "{0}::" the chain [A]
                // and "B" give "A::B::".
                foreach (EA.Package e in _parentList)
                {
                    cnsName += string.Format(_parentDelimiter, e.Name);
                }
                // pkg name
                cnsName += string.Format(_parentDelimiter, pkName);
            }
            else
            {
                // In default mode, the chain [A, B] and "C" give "A.B.C".
                foreach (EA.Package e in _parentList)
                {
                    cnsName += e.Name;
                    cnsName += _parentDelimiter;
                }
                // 2.đĮ¬ā…
                cnsName += pkName;
            }

            return cnsName;
        }

    }
}
