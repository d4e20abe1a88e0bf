/*
 * Launches a configured external program for a linked source file. It first resolves the filename,
 * then stores the filename, the cell value and an optional method part on the shared
 * AppointExeController instance before the command-line parameter is built. The result starts as
 * ERROR_SETTING and changes only when the file is missing (ERROR_NOFILENAME) or once the process
 * has started (SUCCESS).
 */
using System;
using System.Diagnostics;
using System.IO;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class SRCAppointExeHandler : SRCLinkHandler, ILinkHandler, IDisposable
    {
        public XDDPExcelLinkResult LinkDone(string srcFilename)
        {
            string filename = GetSRCFilename();
            var result = new XDDPExcelLinkResult() { _type = XDDPExcelLinkResultType.ERROR_SETTING, _openFilename = filename };

            AppointExeController.Instance._fileName = filename;
            AppointExeController.Instance._classData = _srcCellValue;
            // Keep the sub-cell value only when it contains a colon, so "Cls:Run" is passed on
            // while "Run" or null become empty.
            if (_srcSubCellValue == null)
                AppointExeController.Instance._linkAttributeMethod = string.Empty;
            else if (_srcSubCellValue.IndexOf(':') >= 0)
                AppointExeController.Instance._linkAttributeMethod = _srcSubCellValue;
            else
                AppointExeController.Instance._linkAttributeMethod = string.Empty;

            string fileParamTag = AppointExeController.Instance.GetExeParameter(Properties.Settings.Default.ENV_SETTING_LINKAEXE_PARAMETERDATA);
            // Both the program path setting and the built parameter must be non-empty, or the
            // result stays ERROR_SETTING.
            if (string.IsNullOrEmpty(Properties.Settings.Default.ENV_SETTING_LINKAEXE_EXEFILENAME) || string.IsNullOrEmpty(fileParamTag))
                return result;
            if (string.IsNullOrEmpty(filename))
                return result;
            // A missing file gets its own result type so it can be told apart from a settings
            // problem.
            if (!File.Exists(filename))
            {
                result._type = XDDPExcelLinkResultType.ERROR_NOFILENAME;
                return result;
            }
            Process.Start(Properties.Settings.Default.ENV_SETTING_LINKAEXE_EXEFILENAME, fileParamTag);
            result._type = XDDPExcelLinkResultType.SUCCESS;
            return result;
        }

    }
}
