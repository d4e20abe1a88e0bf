/*
 * Selects which of three ranges a row lookup reads: input, name or pickup calc.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
    public enum GET_TMROW_TYPE {
        TM_INPUTRANGE,TM_NAMERANGE,TM_PICKUPCALCRANGE
    }
}
