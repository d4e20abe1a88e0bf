/*
 * Base for named link-path items that carry a search condition; subclasses supply GetPath.
 * CheckIsTarget scans a search range for cells whose text equals the condition. It reports true
 * when the selection overlaps that cell's whole row or column, chosen by the search order.
 */
using Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// リンクパス項目の基底：名称と検索条件を持ち、選択範囲が対象かを判定する
    /// </summary>
    public abstract class LinkPathItem : ILinkPathItem
    {
        private string _name;
        private string _searchCondition;

        public string Name { get { return _name; } }
        public string SearchCodition { get { return _searchCondition; } }

        protected LinkPathItem(string name, string searchCondition)
        {
            _name = name;
            _searchCondition = searchCondition;
        }

        public abstract string GetPath(string input);

        /// <summary>
        /// 検索範囲で検索条件に一致したセルの行（xlByRows）または列（xlByColumns）に選択範囲があれば対象
        /// </summary>
        public bool CheckIsTarget(Range selRange, Range searchRange, XlSearchOrder searchOrder)
        {
            if (selRange == null || searchRange == null || string.IsNullOrEmpty(_searchCondition))
            {
                return false;
            }
            foreach (Range cell in searchRange.Cells)
            {
                // Compares against cell.Text, the displayed text, so number formatting affects
                // whether a cell matches.
                if (_searchCondition.Equals(cell.Text))
                {
                    Range line = (searchOrder == XlSearchOrder.xlByRows) ? cell.EntireRow : cell.EntireColumn;
                    // Returns on the first matching line that overlaps the selection; Intersect
                    // yields null when there is no overlap.
                    if (Globals.ThisAddIn.Application.Intersect(selRange, line) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual void Dispose()
        {
        }
    }
}
