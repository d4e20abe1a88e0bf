/*
 * Client-side IPC endpoint that gives its base the three shared names from InterProcessName. When
 * the base asks, it registers EAGUIDLinkClientObject as a remoting service under the object name
 * it is given.
 */
using MelleMex;

namespace SYMERIX.EAGUIDLinkInterProcess
{
    public class EAGUIDLinkIPCClient : IPCClientBase
    {
        public EAGUIDLinkIPCClient()
            : base(InterProcessName.INTERPROCESS_NAME, InterProcessName.SERVER_OBJECT_NAME, InterProcessName.CLIENT_OBJECT_NAME)
        {
        }
        protected override void RegisterWellKnownServiceType(string objectName)
        {
            // In Singleton mode, every call to this object name reaches one shared
            // EAGUIDLinkClientObject instance.
            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(EAGUIDLinkClientObject), objectName, System.Runtime.Remoting.WellKnownObjectMode.Singleton);
        }
    }
}
