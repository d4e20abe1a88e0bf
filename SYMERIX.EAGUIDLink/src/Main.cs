/*
 * Holds the entry points EA calls on the add-in. EA_Connect creates the controller and starts its
 * IPC server under InterProcessName.APPPORT_NAME, EA_FileOpen forwards to it, and EA_Disconnect
 * stops it; the menu hooks do nothing.
 */
using System;
using Microsoft.Win32;
using SYMERIX.EAGUIDLinkInterProcess;
using SYMERIX.Common;

namespace SYMERIX.EAGUIDLink
{
    public class Main
    {
        private const string _TOPMENU = "-Link";
        private GUIDLinkController _guidLinkController;

        /// <summary>
        /// Must run before EA_FileOpen or EA_Disconnect, which both use the controller it creates.
        /// </summary>
        public String EA_Connect(EA.Repository repository)
        {
            _guidLinkController = new GUIDLinkController(repository);
            _guidLinkController.Start(InterProcessName.APPPORT_NAME);
            return string.Empty;
        }

        public void EA_Disconnect()
        {
            _guidLinkController.Stop();
            _guidLinkController = null;
            // After the channel is unregistered, a forced collection followed by a wait for
            // pending finalizers lets released objects finish their cleanup before disconnect
            // returns.
            MelleMex.ChannelRegistry.UnRegisterChannel();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public void EA_GetMenuState(EA.Repository repository, string location, string menuName, string itemName, ref bool isEnabled, ref bool isChecked)
        {
            // none
        }

        public void EA_MenuClick(EA.Repository repository, String location, String menuName, String itemName)
        {
            // none
        }

        /// <summary>
        /// EA_FileOpen
        /// </summary>
        /// <param name="repository"></param>
        public void EA_FileOpen(EA.Repository repository)
        {
            _guidLinkController.FileOpen(repository);
        }
    }
}
