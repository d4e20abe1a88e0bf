/*
 * Holds the item count of the TM output settings list.
 */
namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// TM出力設定リスト（ColumnSettingsList）の項目数
    /// </summary>
    public enum TMColumnSettingActivateEnum
    {
        TMSETTINGLIST_NUM = 5
    }
}
