/*
 * Port name on which SRCLinkController starts its IPC server.
 */
using System.CodeDom.Compiler;

namespace SYMERIX.ObviFen
{
	public class InterProcessName
	{
	//---------------------------------Field----------------------------------
		public const string	APPPORT_NAME = "MIVS";
	}
}
