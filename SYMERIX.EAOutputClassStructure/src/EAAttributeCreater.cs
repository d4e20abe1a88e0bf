/*
 * Turns each attribute of one element into an attribute node and collects these nodes in the
 * output list inherited from the base class. Each node gets the attribute's stereotype, its static
 * flag, its name and, optionally, its GUID. CreateNodeList must run before the caller reads
 * OutputList.
 */
using System;
using EA;
using SYMERIX.ClassStructure;
using SYMERIX.EACommon;

namespace SYMERIX.EAOutputClassStructure
{
    public class EAAttributeCreater : EACreater
    {
        #region ’č”ń
        public static readonly string CONST_NAME = "const ";        // constČÄŹpŗĶŹ∂
        #endregion

        #region  öŒŔľ
        /// <summary>
        /// Format with three placeholders, the first set off from the other two by a colon.
        /// </summary>
        public static readonly string ATTRIBUTE_NAME_FORMAT = "{0}:{1}{2}";
        #endregion
        //--------------------------------------------------
        // ÉRÉìÉXÉgÉâÉNÉ^
        //--------------------------------------------------
        public EAAttributeCreater(object data, EA.ObjectType type)
            : base(data, type)
        {
            ;
        }

        //--------------------------------------------------
        // ÉNÉâÉXÉäÉXÉgćĚćŐ
        //--------------------------------------------------
        /*!
         * @brief   EAÉNÉâÉXĀĻEANodeÉNÉâÉXÉŹÉXÉgźŠńĆ
         * @param   cnlType   CreateNodeListInputTypeEnum
         */
        public override bool CreateNodeList(CREATENODELIST_TYPE cnlType)
        {
            // EAElementČ^Ā©Ā«ĀłĀ§
            if (_inputType != EA.ObjectType.otElement)
            {
                return false;
            }
            EA.Element eaElem = _input as EA.Element;
            if (eaElem == null)
            {
                return false;
            }

            // Attributes are added in collection order. The list type argument is not consulted,
            // so either list type yields the same nodes.
            foreach (EA.Attribute eaat in eaElem.Attributes)
            {
                AddAttribute(eaat);
            }
            // An element without attributes yields false, which tells the class creator to attach
            // no attribute list.
            if (_outputList.Count == 0)
            {
                return false;
            }
            return true;
        }

        /*!
         * @brief   EA.Attribute√J√°ClassStructure.AttributeźŠńĆŹoŚŕé
         * @param   eaat   EA.AttributeŹŕĎ
         */
        private void AddAttribute(EA.Attribute eaat)
        {
            SYMERIX.ClassStructure.Attribute cseat = new SYMERIX.ClassStructure.Attribute();

            // °í
            cseat.Sterotype = eaat.StereotypeEx;

            // ICStatic&ICConst
            cseat.IsStatic = eaat.IsStatic;

            // Name
            cseat.Name = EAAttributeProc.GetAttributeName(eaat);

            // Data ( ∑AttributeGUIDé…"a"É^ÉOŚtās )
            if (Properties.Settings.Default.ENV_SETTING_OUTPUTGUID_ATTRIBUTE)
            {
                // The "a" prefix marks the text as an attribute GUID; with the setting off, Data
                // keeps the value the node was created with.
                cseat.Data = "a" + eaat.AttributeGUID;
            }

            _outputList.Add(cseat);
        }
    }
}
