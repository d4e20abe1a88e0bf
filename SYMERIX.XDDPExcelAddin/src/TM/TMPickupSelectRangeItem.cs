/*
 * Holds one pickup selection entry: a type and display name fixed at construction, plus an Excel
 * range that SetSelectionRange resolves from a formula-style address string. On success the type
 * switches to TMRANGEAPPOINT. Dispose only drops the range reference.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class TMPickupSelectRangeItem : IDisposable
    {
        private TMPickupSelectRangeItemType _selectType;
        /// <summary>リボンの表示名称</summary>
        private string _name;
        private Excel.Range _range;

        public TMPickupSelectRangeItemType SelectType { get { return this._selectType; } }
        public string Name { get { return this._name; } }
        public Excel.Range Range { get { return this._range; } }

        public TMPickupSelectRangeItem(TMPickupSelectRangeItemType type, string name)
        {
            this._selectType = type;
            this._name = name;
        }

        public void Dispose()
        {
            this._range = null;
        }

        /// <summary>
        /// Clears any earlier range first, so every false return leaves Range null. The text must
        /// start with '='; for "=Sheet1!A1:D5" the address "Sheet1!A1:D5" is resolved and resized
        /// to A1:C5. Any error Excel raises while resolving is reported as false.
        /// </summary>
        public bool SetSelectionRange(string range)
        {
            this._range = null;
            if (string.IsNullOrEmpty(range))
            {
                return false;
            }

            if (range[0] != '=')
            {
                return false;
            }

            Excel.Range resultRange = null;
            string adrString = range.Substring(1, range.Length - 1);
            try
            {
                resultRange = Globals.ThisAddIn.Application.Range[adrString];
                // Range指定だと選択行リボンの場合+2されるので-1する
                resultRange = resultRange.Resize[Type.Missing, resultRange.Columns.Count - 1];
            }
            catch
            {
                resultRange = null;
                return false;
            }
            this._range = resultRange;
            this._selectType = TMPickupSelectRangeItemType.TMRANGEAPPOINT;
            resultRange = null;
            return true;
        }
    }
}
