/*
 * Delegate for a handler with LinkEAGUID's shape: it takes link data and returns a result code.
 */
namespace SYMERIX.EAGUIDLinkInterProcess
{
    public delegate EAGUIDLinkResult GUIDLinkDelegate(GUIDLinkData data);
}
