/*
 * Server-side IPC endpoint that gives its base the same three shared names as the client. When the
 * base asks, it registers EAGUIDLinkServerObject as a remoting service under the object name it is
 * given.
 */
using MelleMex;

namespace SYMERIX.EAGUIDLinkInterProcess
{
    public class EAGUIDLinkIPCServer : IPCServerBase
    {
        public EAGUIDLinkIPCServer()
            : base(InterProcessName.INTERPROCESS_NAME, InterProcessName.SERVER_OBJECT_NAME, InterProcessName.CLIENT_OBJECT_NAME)
        {
        }

        protected override void RegisterWellKnownServiceType(string objectName)
        {
            // In Singleton mode, every remote link request is served by one shared
            // EAGUIDLinkServerObject.
            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(EAGUIDLinkServerObject), objectName, System.Runtime.Remoting.WellKnownObjectMode.Singleton);
        }
    }
}
