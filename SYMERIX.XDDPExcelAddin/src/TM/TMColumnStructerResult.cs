/*
 * Lists column structure outcomes: success, a sheet that takes no insert, or the data maximum
 * reached.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
    public enum TMColumnStructerResult {
        SUCCESS, ERROR_NOTINSERTTM_SHEET, ERROR_NOTINSERT_DATAMAX
    }
}
