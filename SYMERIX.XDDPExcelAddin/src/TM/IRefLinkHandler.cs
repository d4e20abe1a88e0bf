/*
 * Declares a disposable handler for reference links. RefActive reports a flag, and
 * CheckAndSetRefLinkEnable tests three ranges. FindRefDone and RefLinkDone each take a source
 * filename and return an XDDPExcelLinkResult.
 */
using System;
using Microsoft.Office.Tools.Excel;
using System.Windows.Forms;
using excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using System.Net.Sockets;
using SYMERIX.LinkInterProcess;
using SYMERIX.UMLProc;


namespace SYMERIX.XDDPExcelAddin.TM {
    internal interface IRefLinkHandler : IDisposable{
        Boolean RefActive { get; }
        Boolean CheckAndSetRefLinkEnable(Microsoft.Office.Interop.Excel.Range tmRefNameRange, Microsoft.Office.Interop.Excel.Range target, Microsoft.Office.Interop.Excel.Range tmNameRange);

        XDDPExcelLinkResult FindRefDone(String srcFilename);


        XDDPExcelLinkResult RefLinkDone(String srcFilename);
    }
}
