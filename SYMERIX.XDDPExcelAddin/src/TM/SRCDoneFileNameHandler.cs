/*
 * Opens the resolved source file by passing its path to Process.Start. An empty name gives
 * ERROR_SETTING, a missing file gives ERROR_NOFILENAME, and SUCCESS is returned only after the
 * start call.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class SRCDoneFileNameHandler : SRCLinkHandler, ILinkHandler, IDisposable
    {
        public XDDPExcelLinkResult LinkDone(string srcFilename)
        {
            XDDPExcelLinkResult result = new XDDPExcelLinkResult() { _type = XDDPExcelLinkResultType.ERROR_SETTING };
            string filename = GetSRCFilename();
            result._openFilename = filename;
            if (string.IsNullOrEmpty(filename))
                return result;
            // Checking for the file first keeps a missing path from reaching Process.Start.
            if (!File.Exists(filename))
            {
                result._type = XDDPExcelLinkResultType.ERROR_NOFILENAME;
                return result;
            }

            Process.Start(filename);
            result._type = XDDPExcelLinkResultType.SUCCESS;
            return result;
        }
    }
}
