/*
 * Holds the package and command-set GUIDs as strings for attributes and as parsed Guid values for
 * building CommandIDs.
 */
using System;

namespace SYMERIX.ObviFen
{
	static class GuidList
	{
		public const string guidObviFenPkgString = "0033bb88-4db9-4369-b610-d9743ac03685";
		public const string guidObviFenCmdSetString = "f434e95d-348d-4f1b-b84c-155897c8532d";
		public const string guidContextMenuCmdSetString = "7286d493-2220-4c2a-85de-3030a6c17882";
		public const string guidSolutionToolbarCmdSetString = "A1E7AF0C-33CA-4DB6-8140-4F487E652FEE";

		/// <summary>
		/// Parsed once during type initialization; a malformed string would throw on first use of
		/// GuidList.
		/// </summary>
		public static readonly Guid guidObviFenCmdSet = new Guid(guidObviFenCmdSetString);
		public static readonly Guid guidContextMenuCmdSet = new Guid(guidContextMenuCmdSetString);
		public static readonly Guid guidSolutionToolbarCmdSet = new Guid(guidSolutionToolbarCmdSetString);
	};
}
