using System.Collections.Generic;

namespace SYMERIX.ClassStructure.CSV
{
    /// <summary>
    /// CSV出力・CSV読込用の項目リストと INode を保持するインタフェース。
    /// </summary>
    public interface ICSVNode
    {
        /// <summary>
        /// Item values for one CSV row, kept together with the node they belong to.
        /// </summary>
        List<string> ItemList { get; }
        INode Node { get; }
    }
}
