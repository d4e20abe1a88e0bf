/*
 * Chooses the pickup scope: the whole TM, the current selection, or an appointed range.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
    public enum TMPickupSelectRangeItemType {
        TMALL,
        TMSELECTION,
        TMRANGEAPPOINT,
    }
}
