/*
 * Rebuilds the nesting of an Excel outline (grouped columns or grouped rows) as a tree of
 * OutlineTreeNode objects, then reports which group heading cells cover a given column or row
 * number. The static SearchOrder picks the axis for every helper: by rows means stepping across
 * columns and reading EntireColumn.OutlineLevel, otherwise stepping down rows and reading
 * EntireRow.OutlineLevel. CreateOutlineTreeNode starts at one cell and walks toward lower indices
 * when OutlineDirection is 1. It recurses into child nodes for deeper levels and wraps the result
 * in parent nodes until level 1 is reached. GetParentOutlineRange and UnionParentOutlineRange then
 * collect heading cells, using _checkFlag so each one is handed out at most once.
 */
using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class OutlineTreeNode : IDisposable
    {
        /// <summary>
        /// _level and _outlineRange describe the cell where the backward walk stopped, which is the
        /// first cell shallower than the group. _startIndex is that cell's index and _endIndex is
        /// the index where the walk began; both are inclusive.
        /// </summary>
        public int _level;
        public int _startIndex;
        public int _endIndex;
        public Excel.Range _outlineRange;
        /// <summary>
        /// Children are inserted at the front during the backward walk. With OutlineDirection 1
        /// they therefore end up in ascending _startIndex order, which lets
        /// GetParentOutlineRangeChildProc stop early.
        /// </summary>
        public List<OutlineTreeNode> _children = new List<OutlineTreeNode>();
        public bool _checkFlag = false;

        /// <summary>
        /// Static and shared by every node and call. Changing SearchOrder or OutlineDirection
        /// between building a tree and querying it makes the stored indices refer to the other
        /// axis.
        /// </summary>
        private static Excel.XlSearchOrder _searchOrder = Excel.XlSearchOrder.xlByRows;
        public static Excel.XlSearchOrder SearchOrder
        {
            set { _searchOrder = value; }
            get { return _searchOrder; }
        }
        private static int _outlineDirection = 1;
        public static int OutlineDirection
        {
            set { _outlineDirection = value; }
            get { return _outlineDirection; }
        }

        /// <summary>
        /// A cell is taken only when the range has more columns (or rows) than index; otherwise the
        /// result is null. A cell at outline level 1 is in no group, so null is returned then too.
        /// Example by rows, for a range starting at column A with levels E=3, D=3, C=2, B=1 and
        /// index 5: the child walk stops at C (level 2, start 3, end 5). The parent walk then stops
        /// at B, giving a level 1 root spanning 2 to 5 with that node as its only child.
        /// </summary>
        public static OutlineTreeNode CreateOutlineTreeNode(Excel.Range range, int index)
        {
            Excel.Range cell = null;

            if (_searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                if (range.Columns.Count > index)
                    cell = range[1, index];

            }
            else
            {
                if(range.Rows.Count > index)
                    cell = range[index, 1];
            }
            if (cell == null)
                return null;

            if (GetOutlineLevel(cell) == 1)
                return null;
            return CraeteChildOutlineTreeNode(cell, 1);
        }
        public static int GetOutlineLevel(Excel.Range range)
        {
            if (_searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                return range.EntireColumn.OutlineLevel;
            }
            else
            {
                return range.EntireRow.OutlineLevel;
            }
        }
        public static Excel.Range GetNextCell(Excel.Range selRange, int nextDirection)
        {
            if (_searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                return selRange.Offset[0, nextDirection];
            }
            else
            {
                return selRange.Offset[nextDirection, 0];
            }
        }
        public static int GetIndex(Excel.Range selRange)
        {
            if (_searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                return selRange.Column;

            }
            else
            {
                return selRange.Row;
            }
        }
        /// <summary>
        /// Walks from sRange in direction -OutlineDirection. A cell at the same level belongs to
        /// the same group and is skipped. A deeper cell starts a child subtree, and the walk
        /// resumes from that child's stop cell. A shallower cell ends the group. If the stop cell
        /// is still deeper than checkOutlineLevel, CreateParentOutlineTreeNode wraps the node.
        /// </summary>
        private static OutlineTreeNode CraeteChildOutlineTreeNode(Excel.Range sRange, int checkOutlineLevel)
        {
            int nextDirection = -1 * _outlineDirection;
            int preLevel = GetOutlineLevel(sRange);
            Excel.Range range = sRange;
            OutlineTreeNode oltn = new OutlineTreeNode();
            oltn._endIndex = GetIndex(sRange);
            while (true)
            {
                range = GetNextCell(range, nextDirection);
                int nowLevel = GetOutlineLevel(range);
                if (preLevel < nowLevel)
                {
                    OutlineTreeNode childOotn = CraeteChildOutlineTreeNode(range, preLevel);
                    range = childOotn._outlineRange;
                    oltn._children.Insert(0, childOotn);
                }
                else if (preLevel > nowLevel)
                    break;
            }
            oltn._level = GetOutlineLevel(range);
            oltn._startIndex = GetIndex(range);
            oltn._outlineRange = range;
            if( oltn._level <= checkOutlineLevel)
                return oltn;

            return CreateParentOutlineTreeNode(oltn, checkOutlineLevel);
        }
        /// <summary>
        /// Runs the same walk as the child builder, but starts from the existing node's stop cell
        /// and keeps that node as the last child. The parent therefore spans from its own stop cell
        /// to the original _endIndex. Recurses one level at a time until its level is at most
        /// checkOutlineLevel.
        /// </summary>
        private static OutlineTreeNode CreateParentOutlineTreeNode(OutlineTreeNode oltn, int checkOutlineLevel)
        {
            int nextDirection = -1 * _outlineDirection;
            OutlineTreeNode prOltn = new OutlineTreeNode();
            prOltn._endIndex = oltn._endIndex;
            prOltn._children.Add(oltn);

            int preLevel = oltn._level;
            Excel.Range range = oltn._outlineRange;
            while (true)
            {
                range = GetNextCell(range, nextDirection);
                int nowLevel = GetOutlineLevel(range);
                if (preLevel < nowLevel)
                {
                    OutlineTreeNode childOotn = CraeteChildOutlineTreeNode(range, preLevel);
                    range = childOotn._outlineRange;
                    prOltn._children.Insert(0, childOotn);
                }
                else if (preLevel > nowLevel)
                    break;
            }
            prOltn._level = GetOutlineLevel(range);
            prOltn._startIndex = GetIndex(range);
            prOltn._outlineRange = range;
            if (prOltn._level <= checkOutlineLevel)
                return prOltn;
            return CreateParentOutlineTreeNode(prOltn, checkOutlineLevel);
        }
        /// <summary>
        /// Disposes the whole subtree and drops the COM range reference. The node is unusable
        /// afterwards because _children becomes null.
        /// </summary>
        public void Dispose()
        {
            if (_children != null)
            {
                foreach (OutlineTreeNode oltn in _children)
                    oltn.Dispose();
                _children.Clear();
                _children = null;
            }
            _outlineRange = null;
        }
        public bool IsRangeOutline(int index)
        {
            if ((_startIndex <= index) && (index <= _endIndex))
                return true;
            return false;
        }
        /// <summary>
        /// Unions into range the heading cells that cover index and have not been returned yet, via
        /// Application.Union. When range is null it starts from the first of those cells; if none
        /// are found, range stays null.
        /// </summary>
        public void UnionParentOutlineRange(int index, ref Excel.Range range)
        {
            List<Excel.Range> pList = GetParentOutlineRange(index);

            if (range == null && pList.Count > 0)
            {
                range = pList[0];
                pList.RemoveAt(0);
            }
            foreach (Excel.Range pr in pList)
            {
                range = Globals.ThisAddIn.Application.Union(range, pr);
            }
        }
        /// <summary>
        /// Checks this node, then descends one level at a time through the child whose span
        /// contains index. Each returned cell sets its node's _checkFlag, and nothing in this class
        /// clears it, so repeating the call for the same index yields an empty list.
        /// </summary>
        public List<Excel.Range> GetParentOutlineRange(int index)
        {
            List<Excel.Range> prList = new List<Excel.Range>();

            if (_startIndex <= index && index <= _endIndex && _checkFlag == false)
            {
                prList.Add(_outlineRange);
                _checkFlag = true;
            }
            GetParentOutlineRangeChildProc(index, this, prList);
            return prList;
        }
        private void GetParentOutlineRangeChildProc(int index, OutlineTreeNode checkNode, List<Excel.Range> prList)
        {
            foreach (OutlineTreeNode oltn in checkNode._children)
            {
                // Children are sorted by _startIndex, so once a child starts after index, no later
                // one can contain it.
                if (oltn._startIndex > index)
                    break;
                if (index <= oltn._endIndex)
                {
                    if (oltn._checkFlag == false)
                    {
                        prList.Add(oltn._outlineRange);
                        oltn._checkFlag = true;
                    }
                    GetParentOutlineRangeChildProc(index, oltn, prList);
                    // Only the first child containing index is followed.
                    break;
                }
            }
        }

    }
}
