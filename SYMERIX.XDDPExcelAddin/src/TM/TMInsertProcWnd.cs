/*
 * Progress window for TM insertion. Showing the window starts a BackgroundWorker, which can load
 * the selected structure first and then inserts TM columns through the controller while reporting
 * progress. When the work finishes, the window shows an error, warning or success message, chosen
 * from the result code and the controller's load error lines, and then closes itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SYMERIX.XDDPExcelAddin.Properties;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// TM挿入の進捗ウィンドウ：表示されると読み込みと挿入をBackgroundWorkerで実行し、結果を表示して閉じる
    /// </summary>
    public class TMInsertProcWnd : Form
    {
        /// <summary>進捗の最大（TMColumnStructureが報告する回数）</summary>
        const int _PROGRESS_MAX = 32;

        TMController _controller;
        /// <summary>trueなら選択済みファイルをこのウィンドウで読み込んでから挿入する</summary>
        bool _isRequestInlineModel;
        Label _stateLabel = new Label();
        ProgressBar _progressBar = new ProgressBar();
        Button _cancelButton = new Button();
        BackgroundWorker _backgroundWorker = new BackgroundWorker();
        TMInsertProcResultData _resultData;

        public TMInsertProcWnd(TMController controller, bool isRequestInlineModel)
        {
            _controller = controller;
            _isRequestInlineModel = isRequestInlineModel;

            Text = "TM";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(320, 90);
            _stateLabel.SetBounds(10, 10, 300, 20);
            _progressBar.SetBounds(10, 32, 300, 20);
            _progressBar.Maximum = _PROGRESS_MAX;
            _cancelButton.SetBounds(235, 58, 75, 24);
            _cancelButton.Text = "キャンセル";
            // Cancel only sets the worker's CancellationPending flag; this handler does not
            // interrupt the running work.
            _cancelButton.Click += (s, e) => _backgroundWorker.CancelAsync();
            Controls.AddRange(new Control[] { _stateLabel, _progressBar, _cancelButton });

            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += BackgroundWorker_DoWork;
            _backgroundWorker.ProgressChanged += BackgroundWorker_ProgressChanged;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            // Work starts only when the form is first shown, so the window is on screen before
            // loading or inserting begins.
            Shown += (s, e) => _backgroundWorker.RunWorkerAsync();
        }

        void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Starts as success and may drop to a load warning; a failed load or a failed insert
            // replaces it.
            TMInsertProcResult result = TMInsertProcResult.SUCCESS;
            if (_isRequestInlineModel)
            {
                // A report with null state makes the label show the loading message.
                _backgroundWorker.ReportProgress(0, null);
                if (!_controller.LoadStructure())
                {
                    e.Result = TMInsertProcResult.ERROR_LOAD;
                    return;
                }
                // Loading succeeded but recorded errors, so insertion still runs and a successful
                // result becomes a warning.
                if (_controller.LoadError != null)
                {
                    result = TMInsertProcResult.WARNING_LOAD;
                }
            }
            if (!_controller.InsertTMColumnStructure(out _resultData, true, _backgroundWorker))
            {
                // A non-null max-limit list marks the failure as exceeding the insert limit; any
                // other failure is reported as a general error.
                result = (_resultData._insertMAXLmitErrorDataList != null) ? TMInsertProcResult.ERROR_INSERT_MAX : TMInsertProcResult.ERROR_INSERT_OTHER;
            }
            e.Result = result;
        }

        void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            TMColumnStructure structure = e.UserState as TMColumnStructure;
            // 構造の報告がなければ読み込み中
            _stateLabel.Text = (structure == null) ? Resources.TMINSERTSTATE_LOAD : Resources.ResourceManager.GetString(structure.TmcolumnInsertState.ToString());
            // Clamps to the bar maximum, because setting Value above Maximum throws.
            _progressBar.Value = Math.Min(e.ProgressPercentage, _PROGRESS_MAX);
        }

        void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Comma-joined line numbers of load errors, used in both the load error message and
            // the load warning message.
            string lines = (_controller.LoadError == null) ? string.Empty : string.Join(",", _controller.LoadError.occurErrorLine);
            // An exception thrown in DoWork arrives here as e.Error; e.Result is not read in that
            // case, because reading it would rethrow.
            if (e.Error != null)
            {
                MessageBox.Show(Resources.MSG_ERROR_OTHER + "\n" + e.Error.Message, Resources.TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (!e.Cancelled)
            {
                switch ((TMInsertProcResult)e.Result)
                {
                    case TMInsertProcResult.ERROR_LOAD:
                        MessageBox.Show(string.Format(Resources.MSG_LOAD_ERROR, lines), Resources.TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case TMInsertProcResult.ERROR_INSERT_MAX:
                        // The first three entries of the max-limit list fill the message
                        // placeholders.
                        MessageBox.Show(string.Format(Resources.MSG_TMINSERT_MAX, _resultData._insertMAXLmitErrorDataList[0], _resultData._insertMAXLmitErrorDataList[1], _resultData._insertMAXLmitErrorDataList[2]),
                            Resources.TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case TMInsertProcResult.ERROR_INSERT_OTHER:
                        MessageBox.Show(Resources.MSG_ERROR, Resources.TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    default:
                        // WARNING_LOAD shows the warning first and then still shows the success
                        // summary, as SUCCESS does.
                        if ((TMInsertProcResult)e.Result == TMInsertProcResult.WARNING_LOAD)
                        {
                            MessageBox.Show(string.Format(Resources.MSG_TMINSERT_WARNING, lines), Resources.TITLE_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        // The five insert counts fill the success message.
                        int[] n = _resultData._insertNumAry;
                        MessageBox.Show(string.Format(Resources.MSG_SUCCESS, n[0], n[1], n[2], n[3], n[4]), Resources.TITLE_INFORMATION, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                }
            }
            // Closes in every case, including cancellation and errors.
            Close();
        }
    }
}
