/*
 * Port name that Main passes to GUIDLinkController.Start.
 */
namespace SYMERIX.EAGUIDLink
{
    public class InterProcessName
    {
        public const string APPPORT_NAME = "MIEA";
    }
}
