namespace SYMERIX.EAOutputClassStructure
{
    /// <summary>
    /// 構造出力の種類
    /// </summary>
    public enum CREATENODELIST_TYPE
    {
        /// <summary> クラス（属性・操作）を出力 </summary>
        CLASS = 0,
        /// <summary> ダイアグラムをクラスとして出力 </summary>
        DIAGRAM = 1,
    }
}
