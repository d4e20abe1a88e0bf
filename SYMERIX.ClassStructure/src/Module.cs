/*
 * Represents a module node that keeps its namespaces in lists under string keys ordered by
 * SterotypeComparer. SortAll sorts those lists and then each namespace's contents. CountNode
 * totals the module and its subtree and raises per-kind slots in a counter array.
 */
using System.Collections.Generic;

namespace SYMERIX.ClassStructure
{
    /// <summary>
    /// module class
    /// </summary>
    public class Module : Node
    {
        public const short _INDEX = 0;

        public const string _GUID_TYPE = "p";

        public SortedList<string, List<INode>> NameSpace { get { return _nameSpace; } }
        private SortedList<string, List<INode>> _nameSpace
            = new SortedList<string, List<INode>>(new SterotypeComparer());

        public Module()
        {
        }

        #region "Sort"

        public void SortAll(bool bAscending)
        {
            Node.SortAllNodeList(this.NameSpace, bAscending);

            foreach (KeyValuePair<string, List<INode>> pair in this.NameSpace)
            {
                foreach (NameSpace node in pair.Value)
                {
                    node.SortAll(bAscending);
                }
            }

        }
        #endregion

        /// <summary>
        /// Shared by all modules: when false, each module subtree counts as zero.
        /// </summary>
        public static bool _Countable = true;

        #region "Count"

        /// <summary>
        /// Returns 1 for the module plus its namespaces' counts, and bNewNodeCount adds one more,
        /// recorded in the namespace slot. With two namespaces returning 3 each and bNewNodeCount
        /// true, the result is 1 + 3 + 3 + 1 = 8, and eachCountNum[0] and the namespace slot each
        /// rise by 1. Slots past the array's length are left alone, and when _Countable is false no
        /// child is visited.
        /// </summary>
        public override long CountNode(bool bNewNodeCount, long[] eachCountNum)
        {
            if (!_Countable)
            {
                return 0;
            }

            long nodeCount = 1;
            long newCountNum = 0;
            foreach (KeyValuePair<string, List<INode>> pair in _nameSpace)
            {
                foreach (INode node in pair.Value)
                {
                    nodeCount += node.CountNode(bNewNodeCount, eachCountNum);
                }
            }

            if (bNewNodeCount)
            {
                nodeCount++;
                newCountNum++;

            }

            if (eachCountNum != null)
            {
                if (eachCountNum.Length > _INDEX)
                {
                    eachCountNum[_INDEX]++;
                }
                if (eachCountNum.Length > SYMERIX.ClassStructure.NameSpace._INDEX)
                {
                    eachCountNum[SYMERIX.ClassStructure.NameSpace._INDEX] += newCountNum;
                }
            }

            return nodeCount;
        }

        #endregion
    }
}
