/*
 * Splits a ribbon text on the two-character separator backslash-pipe into a label, screen tip and
 * super tip, for ribbon drop-down items to use.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public static class RibbonProc
    {
        public static readonly string[] _RIBBON_NAME_SAPARETOR = new string[] { "\\|" };

        public static string GetRibbonLabelAndTip(string name, out string screenTip, out string superTip)
        {
            screenTip = string.Empty;
            superTip = string.Empty;

            // For example "Copy\|Copies rows\|Details" gives label "Copy", screen tip "Copies
            // rows" and super tip "Details"; any fourth part is ignored.
            string[] names = name.Split(_RIBBON_NAME_SAPARETOR, StringSplitOptions.None);
            if (names.Length == 0) return string.Empty;

            if (names.Length == 2)
            {
                screenTip = names[1];
            }
            else if (names.Length > 2)
            {
                screenTip = names[1];
                superTip = names[2];
            }

            return names[0];
        }
    }
}
