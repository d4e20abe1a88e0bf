/*
 * Declares the five lookup kinds: file name, class, method, property and attribute.
 */
namespace SYMERIX.XDDPExcelAddin {
    public enum EXELINKPARAMETER_TYPE
    {
        find_filename, find_class, find_method, find_property, find_attribute
    }
}
