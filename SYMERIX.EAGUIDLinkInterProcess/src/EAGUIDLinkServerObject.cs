/*
 * Remotable server-side object whose LinkEAGUID passes link data to the shared server helper
 * instance and returns its result code.
 */
using MelleMex;

namespace SYMERIX.EAGUIDLinkInterProcess
{
    public class EAGUIDLinkServerObject : ServerObject
    {
        public EAGUIDLinkServerObject()
        {
            _helper = EAGUIDLinkServerHelperClass.GetInstance();
        }
        
        public EAGUIDLinkResult LinkEAGUID(GUIDLinkData data)
        {
            // The cast holds because the constructor stores the server helper in _helper.
            return ((EAGUIDLinkServerHelperClass)_helper).LinkEAGUID(data);
        }
    }
}
