/*
 * Client-side IPC endpoint that hands the shared InterProcessName values to IPCClientBase and,
 * through its override, publishes XDDPExcelLinkClientObject for remoting under the given name.
 */
using System.Runtime.Remoting;
using MelleMex;

namespace SYMERIX.XDDPExcelLinkInterProcess
{
    #region XDDPExcelLinkIPCClient
    public class XDDPExcelLinkIPCClient:IPCClientBase 
    {
        /// <summary>
        /// Same three names, in the same order, as the server passes.
        /// </summary>
        public XDDPExcelLinkIPCClient()
            :base(InterProcessName.INTERPROCESS_NAME,
                  InterProcessName.SERVER_OBJECT_NAME,
                  InterProcessName.CLIENT_OBJECT_NAME)
        {

        }
        protected override void RegisterWellKnownServiceType(string objectName)
        {
            // Singleton mode makes remoting serve every call on this name from one shared object.
            RemotingConfiguration.RegisterWellKnownServiceType(
                                              typeof(XDDPExcelLinkClientObject), 
                                              objectName,
                                              System.Runtime.Remoting.WellKnownObjectMode.Singleton); 
        }
    }
    #endregion
}
