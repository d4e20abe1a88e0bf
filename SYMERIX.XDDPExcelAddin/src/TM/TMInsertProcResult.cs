/*
 * Lists insert outcomes: success, a load error or warning, the insert maximum, or another error.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
    enum TMInsertProcResult {
        SUCCESS,
        ERROR_LOAD,
        WARNING_LOAD,
        ERROR_INSERT_MAX,
        ERROR_INSERT_OTHER
    }
}
