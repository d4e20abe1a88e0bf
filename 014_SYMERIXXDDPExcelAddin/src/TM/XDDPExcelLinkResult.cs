namespace SYMERIX.XDDPExcelAddin.TM {
}
