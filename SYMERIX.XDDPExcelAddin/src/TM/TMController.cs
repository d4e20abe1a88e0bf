/*
 * Holds one shared state for the TM add-in commands: the chosen file path, the loaded Structure
 * and the last load error. SetOpenFileName stores a CSV path from a dialog, LoadStructure parses
 * that path into a fresh Structure, and InsertTMColumnStructure writes the held Structure into the
 * active workbook through TMColumnStructure. SetStructure can supply a Structure directly instead
 * of loading one. LoadStructure reads the path stored earlier, and the insert works on whichever
 * Structure was stored last.
 */
using System.Text;
using System.Windows.Forms;
using SYMERIX.ClassStructure;
using SYMERIX.ClassStructure.CSV;
using SYMERIX.XDDPExcelAddin.Properties;
using Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class TMController
    {
        /// <summary>
        /// The CSV entry comes first, so FilterIndex 1 in SetOpenFileName selects it by default.
        /// </summary>
        public static readonly string _loadFileFilter = "CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*";

        /// <summary>
        /// Created eagerly, so every caller through Instance shares the same file name, structure
        /// and error.
        /// </summary>
        private static readonly TMController _instance = new TMController();
        public static TMController Instance
        {
            get { return _instance; }
        }

        string _loadFileName = null;
        public string LoadFileName
        {
            get { return _loadFileName; }
        }

        Structure _structureData;
        public Structure StructureData
        {
            get { return _structureData; }
        }

        LoadErrorDataSource _loadError = null;
        public LoadErrorDataSource LoadError
        {
            get { return _loadError; }
        }

        /// <summary>
        /// Returns true and stores the path only when the user presses OK; on cancel the previous
        /// path stays unchanged.
        /// </summary>
        public bool SetOpenFileName()
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = _loadFileFilter;
            dlg.FilterIndex = 1;
            dlg.Title = "読み込みファイルを選択してください";
            dlg.RestoreDirectory = true;
            dlg.CheckPathExists = true;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _loadFileName = dlg.FileName;
                return true;
            }
            return false;
        }

        public bool LoadStructure()
        {
            // A new Structure replaces the earlier one before loading, so old data is gone even if
            // this load fails.
            _structureData = new Structure();

            System.Text.Encoding enc;
            try
            {
                enc = System.Text.Encoding.GetEncoding(Settings.Default.ENV_SETTING_LOADENCORDING);
            }
            catch
            {
                // An encoding name that GetEncoding cannot resolve leaves enc null, and that null
                // is passed on to Load.
                enc = null;
            }

            IStructureDataSource dataSource = new CSVStructureDataSource();

            LOADRESULT_TYPE type = dataSource.Load(_loadFileName, true, _structureData, Settings.Default.ENV_SETTING_SORT_STEREOTYPE, enc);

            // SUCCESS clears LoadError and returns true, ERROR_FORMAT keeps the data source's
            // error and returns false, and any other result still returns true but with LoadError
            // taken from the data source.
            switch (type)
            {
                case LOADRESULT_TYPE.SUCCESS:
                    _loadError = null;
                    return true;

                case LOADRESULT_TYPE.ERROR_FORMAT:
                    _loadError = dataSource.LoadError;
                    return false;
            }

            _loadError = dataSource.LoadError;
            return true;
        }

        public bool InsertTMColumnStructure(out TMInsertProcResultData resultData, bool bScreenProc, System.ComponentModel.BackgroundWorker bgw)
        {
            // Assigned first so the out parameter is set on every return path, including early
            // failures.
            resultData = new TMInsertProcResultData();

            Microsoft.Office.Interop.Excel.XlCalculation xlCalc = XlCalculation.xlCalculationAutomatic;

            // When bScreenProc is set, the current calculation mode is saved, then recalculation
            // and screen updating are turned off; the finally block restores both even if a step
            // throws.
            if (bScreenProc)
            {
                xlCalc = Globals.ThisAddIn.Application.Calculation;

                Globals.ThisAddIn.Application.Calculation = XlCalculation.xlCalculationManual;
                Globals.ThisAddIn.Application.ScreenUpdating = false;
            }
            try
            {
                // Each step runs only if the one before it succeeded; the first failing step falls
                // through to return false, and the using block disposes the structure helper on
                // every path.
                using (TMColumnStructure structure = new TMColumnStructure(bgw))
                {
                    if (structure.GetInsertCell())
                    {
                        // The out list of limit errors reaches resultData even when this check
                        // returns false.
                        if (structure.CheckTMInsertNum(_structureData, out resultData._insertMAXLmitErrorDataList))
                        {
                            if (structure.CopyTMInsertWorkSheet() && structure.MakeStructureColumn())
                            {
                                bool bInserted = structure.InsertStructure(_structureData);

                                // Insert counts and error columns are filled in even when the
                                // insert step fails, so the caller can still report them.
                                resultData._insertNumAry = structure.InsertNumAry;

                                if(structure.ErrorColumnIndexList.Count > 0)
                                {
                                    resultData._errorColumnIndexList = structure.ErrorColumnIndexList;
                                }

                                if(bInserted)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
            finally
            {
                if (bScreenProc)
                {
                    Globals.ThisAddIn.Application.ScreenUpdating = true;
                    Globals.ThisAddIn.Application.Calculation = xlCalc;
                }
            }
        }

        /// <summary>
        /// Replaces the held Structure without reading a file and without touching LoadError.
        /// </summary>
        public void SetStructure(Structure input)
        {
            _structureData = input;
        }

        public static bool IsTMActiveSheet()
        {
            return TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.TM);
        }
    }
}
