/*
 * Plain result record of three public collections, each null until the code running an insert
 * fills it.
 */
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class TMInsertProcResultData
    {
        public int[] _insertNumAry = null;
        public List<int> _insertMAXLmitErrorDataList = null;
        public List<long> _errorColumnIndexList = null;

    }
}
