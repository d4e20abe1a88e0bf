/*
 * Request payload that describes one link: the connection, the GUID, the link type, and the class
 * and attribute or method names.
 */
using System;

namespace SYMERIX.EAGUIDLinkInterProcess
{
    /// <summary>
    /// Marked serializable so that remoting can copy instances between processes.
    /// </summary>
    [Serializable]
    public class GUIDLinkData
    {
        public string _connection;
        public string _guid;
        public LinkType _type;
        public string _linkClassName;
        public string _linkAttributeMethod;
    }
}
