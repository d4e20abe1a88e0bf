/*
 * Kinds of link target, carried in GUIDLinkData's _type field.
 */
namespace SYMERIX.EAGUIDLinkInterProcess
{
    public enum LinkType
    {
        DIAGRAM = 0,
        PACKAGE = 1,
        ELEMENT = 2,
        ATTRIBUTE = 3,
        METHOD = 4,
        SRCFILENAME = 5,
    }
}
