/*
 * Delegate for a handler that takes a connection string and returns link data, matching FileOpen's
 * signature.
 */
namespace SYMERIX.EAGUIDLinkInterProcess
{
    public delegate GUIDLinkData FileOpenDelegate(string connect);
}
