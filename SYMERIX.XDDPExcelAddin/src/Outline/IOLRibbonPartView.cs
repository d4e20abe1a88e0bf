/*
 * Outline ribbon part that binds to the ribbon's controls and is disposable.
 */
using System;

namespace SYMERIX.XDDPExcelAddin.Outline
{
    /// <summary>
    /// アウトライン機能リボンの部分View
    /// </summary>
    interface IOLRibbonPartView : IDisposable
    {
        void InitializeComponent(MIXDDPRibbon ribbon);
    }
}
