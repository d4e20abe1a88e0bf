/*
 * Lists the two outcomes, SUCCESS and ERROR, of an outline show operation.
 */
namespace SYMERIX.XDDPExcelAddin.Outline
{
    public enum OLShowResultType
    {
        SUCCESS, ERROR
    }
}
