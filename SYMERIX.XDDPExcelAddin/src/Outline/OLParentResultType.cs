/*
 * Lists four outcomes: success, success at the root, multiselect error, and a general error.
 */
namespace SYMERIX.XDDPExcelAddin.Outline
{
    public enum OLParentResultType {
        SUCCESS, SUCCESS_ROOT, ERROR_MULTISELECT, ERROR
    }    
}
