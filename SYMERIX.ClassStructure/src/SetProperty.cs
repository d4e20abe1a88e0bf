/*
 * Carries boolean flags, each true by default, passed with the source node into SetNodeProperty.
 */
namespace SYMERIX.ClassStructure
{
    #region SetProperty

    public class SetProperty
    {
        public bool _name = true;
        public bool _stereotype = true;

        public bool _access = true;

        public bool _tagobject = true;

        public bool _parent = true;
    }
    #endregion
}
