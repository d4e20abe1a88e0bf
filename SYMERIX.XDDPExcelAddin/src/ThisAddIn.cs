/*
 * Hooks the add-in's startup and shutdown; shutdown disposes both ribbon views and then
 * unregisters the MelleMex channel.
 */
using System;
using SYMERIX.XDDPExcelAddin.Outline;
using SYMERIX.XDDPExcelAddin.TM;

namespace SYMERIX.XDDPExcelAddin
{
    /// <summary>
    /// MIXDDPExcelアドイン
    /// </summary>
    public partial class ThisAddIn
    {
        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// リボンのViewを終了し、プロセス間通信のチャネルを開放する
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            TMRibbonView.Instance.Dispose();
            OLRibbonView.Instance.Dispose();
            MelleMex.ChannelRegistry.UnRegisterChannel();
        }

        private void InternalStartup()
        {
            // InternalStartup runs from the constructor, so both handlers are attached before the
            // host can raise Startup or Shutdown.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }
    }
}
