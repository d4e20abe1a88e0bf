/*
 * Lists nine column insert states: column, outline and name, plus six cell properties such as
 * colors, bold and alignment.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
    public enum TMColumnInsertState {
        TMINSERTSTATE_COLUMN,
        TMINSERTSTATE_OUTLINE,
        TMINSERTSTATE_NAME,
        TMINSERTSTATE_CELL_TEXT_COLOR,
        TMINSERTSTATE_CELL_BACKGROUND_COLOR,
        TMINSERTSTATE_CELL_TEXT_BOLD,
        TMINSERTSTATE_CELL_TEXT_VALIGNMENT,
        TMINSERTSTATE_CELL_STATIC,
        TMINSERTSTATE_CELL_ABSTRACT
    }
}
