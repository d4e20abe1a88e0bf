/*
 * Holds a namespace's classes in lists keyed by stereotype, sorts that subtree level by level, and
 * counts itself with its subtree. SortAll sorts the class lists before recursing into each class.
 * CountNode adds up its children's counts and records tallies in a caller-supplied array that the
 * whole tree shares.
 */
using System.Collections.Generic;

namespace SYMERIX.ClassStructure
{
    /// <summary>
    /// NameSpace class
    /// </summary>
    public class NameSpace : Node
    {
        public const short _INDEX = 1;

        public const string _GUID_TYPE = "p";


        public SortedList<string, List<INode>> Class { get { return _class; } }
        /// <summary>
        /// SterotypeComparer puts classes with a null or empty stereotype key before all others.
        /// </summary>
        private SortedList<string, List<INode>> _class
            = new SortedList<string, List<INode>>(new SterotypeComparer());

        public NameSpace()
        {
        }


        #region "Sort"

        public void SortAll(bool bAscending)
        {
            Node.SortAllNodeList(this.Class, bAscending);

            foreach (KeyValuePair<string, List<INode>> pair in this.Class)
            {
                foreach (Class node in pair.Value)
                {
                    node.SortAll(bAscending);
                }
            }
        }
        #endregion

        /// <summary>
        /// Static, so clearing it makes every namespace return 0 and leaves its classes uncounted.
        /// </summary>
        public static bool _Countable = true;

        #region "Count"

        /// <summary>
        /// Slot 1 counts namespaces and slot 2 the new nodes, so the slots overlap with the module
        /// and class tallies.
        /// </summary>
        public override long CountNode(bool bNewNodeCount, long[] eachCountNum)
        {
            if (!_Countable)
            {
                return 0;
            }

            long nodeCount = 1;
            long newCountNum = 0;
            foreach (KeyValuePair<string, List<INode>> pair in _class)
            {
                foreach (INode node in pair.Value)
                {
                    nodeCount += node.CountNode(bNewNodeCount, eachCountNum);
                }
            }

            
            // With the flag set, classes returning 2 and 3 give 1+2+3+1 = 7.
            if (bNewNodeCount)
            {
                nodeCount++;
                newCountNum++;
            }


            if (eachCountNum != null)
            {
                // The length checks let a caller pass a shorter array; slots past its end are
                // skipped.
                if (eachCountNum.Length > _INDEX)
                {
                    eachCountNum[_INDEX]++;
                }
                if (eachCountNum.Length > SYMERIX.ClassStructure.Class._INDEX)
                {
                    eachCountNum[SYMERIX.ClassStructure.Class._INDEX] += newCountNum;
                }
            }

            return nodeCount;
        }

        #endregion
    }
}
