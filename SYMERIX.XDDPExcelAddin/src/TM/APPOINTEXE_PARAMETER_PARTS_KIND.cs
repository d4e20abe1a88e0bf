/*
 * Lists the eight parameter parts: file, class and method names, their types, argument count and
 * attribute.
 */
namespace SYMERIX.XDDPExcelAddin.TM {
    public enum APPOINTEXE_PARAMETER_PARTS_KIND {
        FILENAME,CLASSNAME,CLASSTYPE,METHODNAME,METHODRETURNTYPE,ARGUMENTNUM,ATTRIBUTENAME,ATTRIBUTETYPE
    }
}
