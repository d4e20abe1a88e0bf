/*
 * Turns one diagram into a class node named after the diagram, optionally qualified by the names
 * of its enclosing elements. The node's stereotype is built from the diagram's type and
 * stereotype, and its Data can hold the diagram GUID. The delimiter fields are static and public,
 * so changing them affects every diagram name built afterwards.
 */
using System;
using System.Collections.Generic;
using EA;
using SYMERIX.ClassStructure;
using SYMERIX.EACommon;

namespace SYMERIX.EAOutputClassStructure
{
    internal class EADiagramCreater : EACreater
    {
        #region  öŒŔľ
        public static string _parentDelimiter = ".";       // e_NameÉtÉHĀ[É}ÉbÉgÇŐÉfÉäÉ~É^
        /// <summary>
        /// When true, _parentDelimiter is used as a format string with each enclosing name at
        /// position zero, rather than appended after each name.
        /// </summary>
        public static bool _parentDelimiterFormat = false; // e_NameÉtÉHĀ[É}ÉbÉgé_ČłăLźśé¨true.òQ
        /// <summary>
        /// Name used when the diagram has no name and no enclosing element names are prepended.
        /// </summary>
        public static readonly string _nameEmptyName = "-"; // NameNOTźśé¨ClassNameÅERelationOutputClassNameÇ™ãIƖőźŖ

        // ÉXÉeÉåÉIÉ^ÉCÉvÇÃāİṗ÷ĶźÔŹÚ
        // ó˚∑°í≈åŐŚ≠·
        //  1-Diag.Type∆"_sterotype:d∑ł"änĀÍ•Ranōcå
        //  2-Diag.Stereotype·Ŗ
        //  3-"_sterotype:l∑ł"änĀÍ•Rā¬äO§
        //  4-Diag.Stereotype·Ŗ
        // ź›íŤ§self.StereotypeExÇŐÉXÉeÉåÉIÉ^ÉCÉvÉtÉHĀ[É}ÉbÉgĀiStereotypeEx)
        public static readonly string STEROTYPE_DELIMITER = ",";      // sterotypeÉtÉHĀ[É}ÉbÉgÇŐÉfÉäÉ~É^
        #endregion

        #region ź®ÉüÆ
        /// <summary>
        /// Enclosing elements, outermost first; null for diagrams taken straight from a package.
        /// </summary>
        private List<Element> _parentList;              // ēŌā^ÉOŹŌŹóÇÃEAElementÉäÉXÉg
        #endregion


        //--------------------------------------------------
        // ÉRÉďÉXÉgÉâÉNÉ^
        //--------------------------------------------------
        public EADiagramCreater(object data, EA.ObjectType type, List<Element> parentList)
            : base(data, type)
        {
            _parentList = parentList;
        }

        //--------------------------------------------------
        // ÉNÉâÉXÉäÉXÉgćĚćŐ
        //--------------------------------------------------
        /*!
         * @brief   EA.DiagramÉNÉâÉXĀĻEANodeÉNÉâÉXÉŹÉXÉgźŠńĆ
         * @param   cnlType   CreateNodeListInputTypeEnum
         */
        public override bool CreateNodeList(CREATENODELIST_TYPE cnlType)
        {
            // EADiagramČ^Ā©Ā«ĀłĀ§
            if (_inputType != EA.ObjectType.otDiagram)
            {
                // Only inputs declared as diagrams are handled; the element and package creators
                // pass eadiag.ObjectType as the type.
                return false;
            }
            EA.Diagram eaDiag = _input as EA.Diagram;
            if (eaDiag == null)
            {
                return false;
            }
            // ClassStructure.ClassåŹź¨
            SYMERIX.ClassStructure.Class cseClass = new SYMERIX.ClassStructure.Class();

            // Name
            cseClass.Name = GetDiagramName(eaDiag.Name);

            // Stereotype
            if (Properties.Settings.Default.ENV_SETTING_OUTPUTDIAGRAMTYPE)
            {
                // With the type setting on, type "Logical" and stereotype "custom" give
                // "Logical,custom", and an empty stereotype gives just "Logical".
                if (string.IsNullOrEmpty(eaDiag.Stereotype))
                {
                    cseClass.Sterotype = eaDiag.Type;
                }
                else
                {
                    cseClass.Sterotype = eaDiag.Type + STEROTYPE_DELIMITER + eaDiag.Stereotype;
                }
            }
            else
            {
                cseClass.Sterotype = eaDiag.Stereotype;     // •Diag.stereotypel·ŗClass.stereotype
            }

            // Data ( Ā¶DIAGRAM_TYPE, ∑GUIDé…"d"É^ÉOŚtās)
            if (Properties.Settings.Default.ENV_SETTING_OUTPUTGUID_DIAGRAM)
            {
                // The "d" prefix marks a diagram GUID.
                cseClass.Data = "d" + eaDiag.DiagramGUID;
            }

            _outputList.Add(cseClass);

            // Once the type checks pass, a diagram always produces exactly one node.
            return true;
        }


        /*!
         * @brief   DiagramNameźŠńĆ
         * @param   dName   Á÷ĚÚÇŐEA√x∑ó
         * @return  ClassStructure√x∑ó
         * @note    
         *          Ś·) çņź¨ó·
         *              ParentListÇ› "LogicView"
         *              elementñľ¬ "A"
         *              Ļ»ÉÁ ÉóÈDň◊ĀF "D"
         *              DiagramName "LogicView.A.D"
         */
        public string GetDiagramName(string dName)
        {
            // UMLDiagramÇűnameńěēĪŚôę∞aįCR
            if ((_parentList == null) || (Properties.Settings.Default.ENV_SETTING_DIAGRAMNAMEINCLUDEELEMNT == false))
            {
                // ğNameél¨éüŤΩdōű
                if (string.IsNullOrEmpty(dName))
                {
                    // Qualification is skipped both when there are no enclosing elements and when
                    // the setting for including element names is off, so the "-" placeholder
                    // applies in both cases.
                    return _nameEmptyName;
                }

                // x∑óÉO
                return dName;
            }


            // 1.ParentÉäÉXÉgĀú"parent parent..."ō¨ńĆ
            string cnsName = string.Empty;
            // foramtēŤíËé¨çņź¨
            if (_parentDelimiterFormat)
            {
                foreach (Element e in _parentList)
                {
                    // In format mode, a delimiter such as "{0}::" turns [Outer, A] into
                    // "Outer::A::"; the diagram name is then appended unformatted.
                    cnsName += string.Format(_parentDelimiter, e.Name);
                }
            }
            else
            {
                foreach (Element e in _parentList)
                {
                    // In default mode, [LogicView, A] and diagram "D" give "LogicView.A.D".
                    cnsName += e.Name;
                    cnsName += _parentDelimiter;
                }
            }

            // 2.Diagram.NameĚŐ¬…ńÍü
            cnsName += dName;

            return cnsName;
        }
    }
}
