/*
 * Unsigned command ID constants for the package; names sharing a value, such as the three at
 * 0x100, give one ID.
 */
using Microsoft.VisualStudio.Shell;

namespace SYMERIX.ObviFen
{
	internal static class PkgCmdIDList
	{
		public const uint cmdidLinkDisable = 0x100;

		public const uint cmdidMIXDDPExcelLinkCommand = 0x100;
		public const uint cmdidMIXDDPExcelLinkCmd = 0x100;

		public const uint cmdidExcelRefCmd = 0x102;

		public const uint cmdidEALinkCommand = 0x103;
		public const uint cmdidEALinkCmd = 0x103;
	};
}
