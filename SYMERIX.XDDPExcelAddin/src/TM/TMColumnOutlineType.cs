/*
 * Outline levels of TM columns, from module at 1 down to member level 4.
 */
namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// TM列のアウトラインレベル（モジュール1、ネームスペース2、クラス3、メンバー4）
    /// </summary>
    public enum TMColumnOutlineType
    {
        MODULE = 1,
        NAMESPACE = 2,
        CLASS = 3,
        SUBHDNM = 4
    }
}
