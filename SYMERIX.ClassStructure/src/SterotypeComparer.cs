/*
 * Orders string keys with null and empty first and the rest by string.CompareTo. It also defines
 * Structure, the root node that keeps its modules in lists under such keys and passes sorting and
 * counting down to them.
 */
using System;
using System.Collections.Generic;
using SYMERIX.ClassStructure.CSV;

namespace SYMERIX.ClassStructure
{
    public class SterotypeComparer : IComparer<string>
    {
        public SterotypeComparer()
        {

        }

        #region IComparer<string> Members

        /// <summary>
        /// Null and empty are equal and come before any other text, so the keys "", b, a sort as
        /// "", a, b. Non-empty strings use culture-sensitive CompareTo.
        /// </summary>
        public int Compare(string x, string y)
        {
            if (string.IsNullOrEmpty(x) && string.IsNullOrEmpty(y)) return 0;
            if (string.IsNullOrEmpty(x)) return -1;
            if (string.IsNullOrEmpty(y)) return 1;
            return x.CompareTo(y);
        }

        #endregion
    }

    #region Structure Class -- Main Class in Class Structure Tool
    /// <summary>
    /// Contain all CSV element and store it in property Module.
    /// </summary>
    public class Structure : Node
    {
        public SortedList<string, List<INode>> Module { get { return _module; } }
        private SortedList<string, List<INode>> _module = new SortedList<string, List<INode>>(new SterotypeComparer());

        public Structure()
        {
        }

        /// <summary>
        /// Sorts the module lists, and then each module sorts its own namespaces in turn.
        /// </summary>
        public void SortAll(bool bAscending)
        {
            Node.SortAllNodeList(this.Module, bAscending);

            foreach (KeyValuePair<string, List<INode>> pair in this.Module)
            {
                foreach (Module node in pair.Value)
                {
                    node.SortAll(bAscending);
                }
            }
        }

        /// <summary>
        /// Unlike Module, the root adds nothing for itself: the total is the sum over its modules,
        /// which fill eachCountNum.
        /// </summary>
        public override long CountNode(bool bNewNodeCount, long[] eachCountNum)
        {
            long nodeCount = 0;
            foreach (KeyValuePair<string, List<INode>> pair in _module)
            {
                foreach (INode node in pair.Value)
                {
                    nodeCount += node.CountNode(bNewNodeCount, eachCountNum);
                }
            }

            return nodeCount;
        }        
    }

    #endregion
}
