/*
 * Declares a disposable ribbon view that binds to MIXDDPRibbon and handles TM sheet and cell
 * change events.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM {
    internal interface ITMRibbonPartView : IDisposable {
        void InitializeComponent(MIXDDPRibbon ribbon);
        void UpdateChangeTMSheetEventHandler(object sender, EventArgs e);
        void UpdateChangeTMCellEventHandler(object sender, EventArgs e);
    }
}
