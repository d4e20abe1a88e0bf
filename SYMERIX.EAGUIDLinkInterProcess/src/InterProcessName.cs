/*
 * Names shared by the IPC client and server constructors. Both sides pass the same constants, so
 * the two must stay in step.
 */
namespace SYMERIX.EAGUIDLinkInterProcess
{
    public class InterProcessName
    {
        public const string INTERPROCESS_NAME = "EAGUIDLink";
        public const string SERVER_OBJECT_NAME = "EAGUIDLinkServerObject";
        public const string CLIENT_OBJECT_NAME = "EAGUIDLinkClientObject";
    }
}
