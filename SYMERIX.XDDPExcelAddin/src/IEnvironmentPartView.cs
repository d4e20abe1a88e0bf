/*
 * Declares a disposable view that sets itself up against an EnviromentWnd window.
 */
using System;

namespace SYMERIX.XDDPExcelAddin {
    interface IEnvironmentPartView:IDisposable {
        void InitializeComponent(EnviromentWnd wnd);
    }
}
