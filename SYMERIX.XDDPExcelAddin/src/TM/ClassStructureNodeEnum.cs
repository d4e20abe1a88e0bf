/*
 * Indexes the TM output settings list by node kind, from module to operation, followed by a count
 * entry.
 */
namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// クラス構造のノード種別（TM出力設定リストのインデックス）
    /// </summary>
    public enum ClassStructureNodeEnum
    {
        CLASSSTRUCTURENODE_MODULE,
        CLASSSTRUCTURENODE_NAMESPACE,
        CLASSSTRUCTURENODE_CLASS,
        CLASSSTRUCTURENODE_ATTRIBUTE,
        CLASSSTRUCTURENODE_OPERATION,
        CLASSSTRUCTURENODE_NUM_ID
    }
}
