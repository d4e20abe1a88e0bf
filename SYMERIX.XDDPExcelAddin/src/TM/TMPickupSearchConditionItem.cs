/*
 * Holds one pickup search condition: a name, a condition string, two display flags, and row and
 * column pickup values, aimed either at a single Excel range or at a list of other conditions.
 * Construction immediately parses both pickup values into TMPickupSearchOutline objects. An
 * outline stays null when its value is not a valid outline string or when parsing throws.
 * GetValueObject reads a settings cell into its text, a range named by its formula, or null.
 */
using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class TMPickupSearchConditionItem : IDisposable
    {
        private string _name = string.Empty;
        public string Name
        {
            get { return _name; }
        }
        private string _searchCodition = string.Empty;
        public string SearchCodition
        {
            get { return _searchCodition; }
        }
        private bool _showParent = false;
        public bool ShowParent
        {
            get { return _showParent; }
        }

        private bool _multiOrFlag = true;

        public bool MultiOrFlag
        {
            get { return _multiOrFlag; }
        }

        /// <summary>
        /// Kept as the raw value. Only a string can produce a RowPickupOutline; any other object
        /// leaves it null.
        /// </summary>
        private object _rowPickup = null;
        public object RowPickup
        {
            get { return _rowPickup; }
        }
        private object _columnPickup = null;
        public object ColumnPickup
        {
            get { return _columnPickup; }
        }

        private Excel.Range _target;
        public Excel.Range Target
        {
            get { return _target; }
        }
        private List<TMPickupSearchConditionItem> _appointTargetList = null;
        public List<TMPickupSearchConditionItem> AppointTargetList
        {
            get { return _appointTargetList; }
        }
        private TMPickupSearchOutline _rowPickupOutline;
        public TMPickupSearchOutline RowPickupOutline
        {
            get { return _rowPickupOutline; }
        }
        private TMPickupSearchOutline _columnPickupOutline;
        public TMPickupSearchOutline ColumnPickupOutline
        {
            get { return _columnPickupOutline; }
        }

        /// <summary>
        /// Range-based form; AppointTargetList stays null.
        /// </summary>
        public TMPickupSearchConditionItem(Excel.Range target, 
            string name,
            string searchCondition,
            bool showParent,
            bool multiOrFlag,
            object rowPickup,
            object columnPickup) :
            this(name, searchCondition, showParent, multiOrFlag, rowPickup, columnPickup)
        {
            _target = target;
        }
        /// <summary>
        /// List-based form; Target stays null, and the list reference itself is stored, so later
        /// changes to that list are seen here.
        /// </summary>
        public TMPickupSearchConditionItem(List<TMPickupSearchConditionItem> appTargetList,
            string name,
            string searchCondition,
            bool showParent, 
            bool multiOrFlag,
            object rowPickup,
            object columnPickup) :
            this(name, searchCondition, showParent, multiOrFlag, rowPickup, columnPickup)
        {
            _appointTargetList = appTargetList;
        }
        public TMPickupSearchConditionItem(string name,
            string searchCondition,
            bool showParent,
            bool multiOrFlag, 
            object rowPickup, object columnPickup)
        {
            _name = name;
            _searchCodition = searchCondition;
            _showParent = showParent;
            _multiOrFlag = multiOrFlag;
            _rowPickup = rowPickup;
            _columnPickup = columnPickup;
            // If either value fails, for example because a level is repeated within one string,
            // both outlines are cleared rather than keeping a half-parsed pair.
            try
            {
                _rowPickupOutline = TMPickupSearchOutline.GetSearchOutline(_rowPickup);
                _columnPickupOutline = TMPickupSearchOutline.GetSearchOutline(_columnPickup);
            }
            catch
            {
                _rowPickupOutline = null;
                _columnPickupOutline = null;
            }
      }
        /// <summary>
        /// Only empties the appointed list; the conditions it held are not disposed here. Both
        /// outlines are disposed.
        /// </summary>
        public void Dispose()
        {
            if (_appointTargetList != null)
            {
                _appointTargetList.Clear();
                _appointTargetList = null;
            }
            if (_rowPickupOutline != null)
            {
                _rowPickupOutline.Dispose();
                _rowPickupOutline = null;
            }
            if (_columnPickupOutline != null)
            {
                _columnPickupOutline.Dispose();
                _columnPickupOutline = null;
            }
        }

        /// <summary>
        /// String values are returned unchanged. For any other non-null value the cell formula is
        /// checked. If it starts with '=', the remainder is looked up through Application.Range, so
        /// a numeric cell holding =Sheet1!A1 returns that range. Text that Range cannot resolve
        /// throws and yields null. A constant without a formula returns its formula text (for
        /// example "12"), and an empty cell gives null.
        /// </summary>
        public static object GetValueObject(Excel.Range range)
        {
            object obj = range.Value;
            if (obj != null)
            {
                if (obj is string)
                    return obj;

                string str = range.Formula;
                if (!String.IsNullOrEmpty(str) && (str[0] == '='))
                {
                    Excel.Range appRange = null;
                    string refName = str.Substring(1, str.Length - 1);
                    try
                    {
                        appRange = Globals.ThisAddIn.Application.Range[refName];
                    }
                    catch
                    {
                        appRange = null;
                    }
                    return appRange;
                }
                return str;
            }
            return null;
        }
    }
}
