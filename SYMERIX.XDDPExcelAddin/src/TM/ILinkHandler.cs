/*
 * Defines the link result codes and the disposable handler contract for making links from a sheet.
 * CheckAndSetLinkEnable takes a link-name range, a target range and a name range and returns a
 * Boolean. LinkDone takes a source filename and returns an XDDPExcelLinkResult.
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
    /// <summary>
    /// SUCCESS and SUCCESS_OPEN are the success codes, with one warning and five errors.
    /// </summary>
    public enum XDDPExcelLinkResultType {
        SUCCESS,
        SUCCESS_OPEN,
        WARNING_FINDPARAMETER,
        ERROR_SETTING,
        ERROR_NOEXISTGUID,
        ERROR_NOPROJECTFILE,
        ERROR_NOFILENAME,
        ERROR_OTHER
    }

    internal interface ILinkHandler : IDisposable{
        void UpdateChangeSheet();
        bool Active { get; }
        Boolean CheckAndSetLinkEnable(Microsoft.Office.Interop.Excel.Range tmLinkNameRange, Microsoft.Office.Interop.Excel.Range target, Microsoft.Office.Interop.Excel.Range tmNameRange);
        XDDPExcelLinkResult LinkDone(String srcFilename);
    }
}
