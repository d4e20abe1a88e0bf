/*
 * Remotable client-side object whose FileOpen hands a connection string to the shared client
 * helper instance and returns that helper's link data.
 */
using MelleMex;

namespace SYMERIX.EAGUIDLinkInterProcess
{
    public class EAGUIDLinkClientObject : ClientObject
    {
        public EAGUIDLinkClientObject()
        {
            _helper = EAGUIDLinkClientHelperClass.GetInstance();
        }
        public GUIDLinkData FileOpen(string connection)
        {
            // The cast holds because the constructor stores the client helper in _helper.
            return ((EAGUIDLinkClientHelperClass)_helper).FileOpen(connection);
        }
    }
}
