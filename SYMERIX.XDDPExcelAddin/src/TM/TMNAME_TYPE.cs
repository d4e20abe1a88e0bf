/*
 * Enumerates eight table types, from TM and GUID to selection, reference and range tables.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
    /// <summary>
    /// tableタイプを指示するための定数一覧です．
    /// </summary>
    public enum TMNAME_TYPE {
        TM,
        GUID,
        SELECTTABLE,
        REF,
        SEARCHCONDTIONTABLE,
        MODEL_PROJECT,
        SRCSOMELINKTABLE,
        TMRANGE
    }
}
