/*
 * Defines the channel and object names that both the IPC client and server pass to their base
 * constructors.
 */
namespace SYMERIX.XDDPExcelLinkInterProcess
{
    #region InterProcessName
    public class InterProcessName
    {
        public const string INTERPROCESS_NAME = "XDDPExcelLink";
        public const string SERVER_OBJECT_NAME = "XDDPExcelLinkServerObject";
        public const string CLIENT_OBJECT_NAME = "XDDPExcelLinkClientObject";
    }
    #endregion
}
