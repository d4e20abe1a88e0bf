/*
 * Server-side IPC endpoint that hands the shared InterProcessName values to IPCServerBase and,
 * through its override, publishes XDDPExcelLinkServerObject for remoting under the given name.
 */
using System.Runtime.Remoting;
using MelleMex;

namespace SYMERIX.XDDPExcelLinkInterProcess
{
    #region XDDPExcelLinkIPCServer
    public class XDDPExcelLinkIPCServer:IPCServerBase 
    {
        /// <summary>
        /// Same three names, in the same order, as the client passes.
        /// </summary>
        public XDDPExcelLinkIPCServer()
            :base(InterProcessName.INTERPROCESS_NAME,
                  InterProcessName.SERVER_OBJECT_NAME,
                  InterProcessName.CLIENT_OBJECT_NAME)
        {
        }
        protected override void RegisterWellKnownServiceType(string objectName)
        {
            // Singleton mode makes remoting serve every call on this name from one shared object.
            RemotingConfiguration.RegisterWellKnownServiceType(
                                              typeof(XDDPExcelLinkServerObject), 
                                              objectName,
                                              System.Runtime.Remoting.WellKnownObjectMode.Singleton);
        }
    }
    #endregion
}
