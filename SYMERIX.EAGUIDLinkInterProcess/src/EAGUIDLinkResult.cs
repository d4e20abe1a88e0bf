/*
 * Result codes for a link request: zero means success, and each other value names one kind of
 * failure.
 */
namespace SYMERIX.EAGUIDLinkInterProcess
{
    public enum EAGUIDLinkResult
    {
        SUCCESS = 0,
        ERROR_NOTOPENPROJECT = 1,
        ERROR_NOEXISTGUID = 2,
        ERROR_SETTING = 3,
        ERROR_OTHER = 4,
    }
}
