/*
 * Turns each method of one element into an operation node and collects the nodes in the inherited
 * output list, which the class creator reads after CreateNodeList returns. Each node gets the
 * method's stereotype, its abstract and static flags, a full name built by a helper and,
 * optionally, its GUID.
 */
using EA;
using SYMERIX.ClassStructure;
using SYMERIX.EACommon;

namespace SYMERIX.EAOutputClassStructure
{
    public class EAOperationCreater : EACreater
    {
        //--------------------------------------------------
        // ÉRÉďÉXÉgÉâÉNÉ^
        //--------------------------------------------------
        public EAOperationCreater(object data, EA.ObjectType type)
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
                // Only element inputs have methods; anything else yields false.
                return false;
            }
            EA.Element eaElem = _input as EA.Element;
            if (eaElem == null)
            {
                return false;
            }

            // Methodü@‘Ä
            foreach (EA.Method eaom in eaElem.Methods)
            {
                // Methods are added in collection order, and the class creator sorts them
                // afterwards; the list type argument is not consulted.
                AddOperation(eaom);
            }

            // False when the element has no methods, so no operation list is attached.
            if (_outputList.Count == 0)
            {
                return false;
            }
            return true;
        }

        /*!
         * @brief   EA.Method√J√°EAOperationźŠńĆŹoŚŕé
         * @param   eaom   EA.MethodŹŕĎ
         */
        private void AddOperation(EA.Method eaom)
        {
            // Takes the method's plain Stereotype, whereas attributes take StereotypeEx.
            SYMERIX.ClassStructure.Operation cseop = new SYMERIX.ClassStructure.Operation();

            // Stereotype   (_stereotype Ā¶)
            cseop.Sterotype = eaom.Stereotype;

            // IsAbstract
            cseop.IsAbstract = eaom.Abstract;

            // IsStatic
            cseop.IsStatic = eaom.IsStatic;

            // Name (strereotype, isconst, type, return)
            // sample
            // +x : string []
            // # const y (const)
            // + void y (const)
            cseop.Name = EAOperationProc.GetOperationFullName(eaom);


            // Data ( ∑MethodGUIDé…"m"É^ÉOŚtās )
            if (Properties.Settings.Default.ENV_SETTING_OUTPUTGUID_METHOD)
            {
                // The "m" prefix marks a method GUID; with the setting off, Data keeps its initial
                // value.
                cseop.Data = "m" + eaom.MethodGUID;
            }

            _outputList.Add(cseop);
        }
    }
}
