/*
 * Builds the folder-import split button and runs the two folder jobs from one click handler.
 * InitializeComponent creates the "make TM from folder" and "output folder structure" buttons
 * inside the ribbon's split button and sends all three click sources to
 * folderImportSplitButton_Click. The handler gets the chosen button from
 * TMRibbonView.SplitButton_Click. With the row-insert setting on, the make-TM choice also requires
 * the check TMRibbonView.IsSelectColumnOutline1 to pass. It then calls WinDirController in a fixed
 * order: SetFolderList, then SetOutputFileName (output only), then CreateStructureWinDir. The
 * sheet and cell handlers switch the buttons on and off, and the split button's own state follows
 * whichever button its Tag holds.
 */
using System;
using System.Diagnostics;

using SYMERIX.Common;
using SYMERIX.ClassStructure.WinDirectory;
using Microsoft.Office.Tools.Ribbon;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// MIXDDPExcelアドイン
    /// リボン_フォルダーインポート
    /// リボン_フォルダーインポート_View
    /// </summary>
    public class TMRibbonFolderImportView : ITMRibbonPartView, IDisposable
    {
        // ■定数

        // ■メンバー変数
        /// <summary>
        /// フォルダーインポートボタン
        /// </summary>
        private RibbonSplitButton _splBtn = null;

        /// <summary>
        /// フォルダーよりTM作成ボタン
        /// </summary>
        private RibbonButton _folderMakeTMButton = null;

        /// <summary>
        /// フォルダーの構造出力ボタン
        /// </summary>
        private RibbonButton _outputFolderDataButton = null;

        // ■コンストラクタ

        // ■プロパティ

        // ■メソッド
        /// <summary>
        /// リボンの動的設定
        /// </summary>
        /// <param name="ribbon"></param>
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            // =============================================================
            // 分割ボタン
            // =============================================================
            // フォルダーよりTM作成
            this._folderMakeTMButton = ribbon.Factory.CreateRibbonButton();
            this._folderMakeTMButton.Label = SYMERIX.XDDPExcelAddin.Properties.Resources.TM_FOLDERGROUP_MAKETMLABEL;
            this._folderMakeTMButton.OfficeImageId = "Folder";

            // TM作成メソッドの構造出力
            this._outputFolderDataButton = ribbon.Factory.CreateRibbonButton();
            this._outputFolderDataButton.Label = SYMERIX.XDDPExcelAddin.Properties.Resources.TM_FOLDERGROUP_OUTPUTLABEL;
            this._outputFolderDataButton.OfficeImageId = "SaveSelectionToTextBoxGallery";

            // 分割ボタンに追加
            ribbon.folderImportSplitButton.Items.Add(this._folderMakeTMButton);
            ribbon.folderImportSplitButton.Items.Add(this._outputFolderDataButton);

            // 表示中のボタン
            ribbon.folderImportSplitButton.Tag = this._folderMakeTMButton;
            ribbon.folderImportSplitButton.OfficeImageId = _folderMakeTMButton.OfficeImageId;

            // クリックイベント用ハンドラ追加（分割数分）
            this._folderMakeTMButton.Click += new RibbonControlEventHandler(folderImportSplitButton_Click);
            this._outputFolderDataButton.Click += new RibbonControlEventHandler(folderImportSplitButton_Click);
            ribbon.folderImportSplitButton.Click += new RibbonControlEventHandler(folderImportSplitButton_Click);

            // 分割ボタン保存
            this._splBtn = ribbon.folderImportSplitButton;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Dispose needs InitializeComponent to have run first, because all three fields start
            // null. A new delegate with the same target and method compares equal, so these lines
            // detach the handlers added there.
            _folderMakeTMButton.Click -= new RibbonControlEventHandler(folderImportSplitButton_Click);
            _outputFolderDataButton.Click -= new RibbonControlEventHandler(folderImportSplitButton_Click);
            _splBtn.Click -= new RibbonControlEventHandler(folderImportSplitButton_Click);
        }

        /// <summary>
        /// フォルダーインポートボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void folderImportSplitButton_Click(object sender, RibbonControlEventArgs e)
        {
            // クリックされたボタンで分割ボタンの表示を入れ替える
            RibbonButton button = TMRibbonView.SplitButton_Click(_splBtn, sender);

            // The button is compared by reference. Only the make-TM choice is held back by the
            // row-insert setting and the outline check; the output choice goes straight on to the
            // folder steps.
            if (button == _folderMakeTMButton)
            {
                // 「操作を親とした親子(グループ)行の任意追加_要求編集セルから行挿入オプションの追加_20191023 add start 」
                // フォルダーよりTM作成モードの場合
                // 行挿入モード
                if (Properties.Settings.Default.ENV_SETTING_SELCOLINS)
                {
                    // 選択アウトライングループレベル1か
                    if (!TMRibbonView.Instance.IsSelectColumnOutline1())
                    {
                        // メッセージ表示
                        MSGBox.Show((IntPtr)(Globals.ThisAddIn.Application.Hwnd),
                            SYMERIX.XDDPExcelAddin.Properties.Resources.MSG_TMINSERT_NOTSELECTOUTLINEGROUP1,
                            SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_INFORMATION,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information);
                            // 処理終了
                            return;
                    }
                }
            }
            // 「操作を親とした親子(グループ)行の任意追加_要求編集セルから行挿入オプションの追加_20191023 add end 」

            // エラー
            bool isError = false;
            // コントローラー操作クラスの取得
            WinDirController windir = new WinDirController();

            // フォルダー構造の初回取得か（アーカイブに該当するフォルダー位置）
            if (windir.SetFolderList(false) == SETWINDIRMODULEERROR_TYPE.NO_ERROR)
            {
                // 出力ボタン＝フォルダーの構造出力
                if (button == _outputFolderDataButton)
                {
                    // ファイル名の取得
                    if (windir.SetOutputFileName())
                    {
                        // エラーを消す
                        isError = true;
                    }
                }
                else
                {
                    // エラーを消す
                    isError = true;
                }
            }

            // 次の処理
            if (isError == false)
            {
                // Here isError is true when the earlier steps passed. It stays false, and the
                // method stops, when SetFolderList returns anything other than NO_ERROR, or when
                // SetOutputFileName returns false on the output path.
                return;
            }

            // エラーを消す
            isError = false;

            //ストップウォッチ
            Stopwatch sw = new Stopwatch();
            // The timing covers CreateStructureWinDir and OutputStructuerEA, and its result is
            // shown only in the output success message.
            sw.Start();

            // フォルダー構造取得
            if (windir.CreateStructureWinDir(
                Properties.Settings.Default.ENV_SETTING_IMPORTFOLDER_FILTERNAME,
                Properties.Settings.Default.ENV_SETTING_IMPORTFOLDER_EXCLUSIVENAME,
                Properties.Settings.Default.ENV_SETTING_IMPORTFOLDER_FILTERFOLDERNAME,
                Properties.Settings.Default.ENV_SETTING_IMPORTFOLDER_OUTPUTFILENAME))
            {
                // 適用ボタン
                if (button == _folderMakeTMButton)
                {
                    // 構造体を保持
                    TMController tmController = TMController.Instance;
                    // The structure goes into the TMController singleton before the dialog opens,
                    // because the dialog receives that controller and not windir.
                    tmController.SetStructure(windir.StructureWinDir);

                    // 要求を選択させてTM書き込み
                    using (TMInsertProcWnd frm = new TMInsertProcWnd(tmController, isRequestInlineModel: false))
                    {
                        // The dialog is modal, so the handler waits here, and the using block
                        // disposes the form once it closes.
                        frm.ShowDialog();
                    }
                }
                else if (button == _outputFolderDataButton)
                {
                    // 出力
                    if (windir.OutputStructuerEA())
                    {
                        //ストップウォッチ停止
                        sw.Stop();
                        isError = true;

                        // The elapsed milliseconds are divided by 1000 as whole numbers, so the
                        // fraction is dropped. For example, 2999 ms is reported as 2 seconds.
                        MSGBox.Show((IntPtr)(Globals.ThisAddIn.Application.Hwnd),
                            String.Format(SYMERIX.XDDPExcelAddin.Properties.Resources.MSG_OUTPUT_SUCCESS, (int)(sw.ElapsedMilliseconds / 1000)),
                            SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_INFORMATION,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information);
                    }
                }
            }
        }

        // ------------------------------------------------------------------------
        // イベントハンドラー
        // ------------------------------------------------------------------------
        /// <summary>
        /// シート変更イベント時のハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        public void UpdateChangeTMSheetEventHandler(object sender, EventArgs e)
        {
            // 送信者を取得
            TMRibbonView ribbonView = (sender as TMRibbonView);
            // Only a TMRibbonView sender changes anything. Any other sender leaves the buttons as
            // they are.
            if (ribbonView != null)
            {
                // 有効化/無効化を設定する
                _folderMakeTMButton.Enabled = ribbonView.Active;                // フォルダーよりTM作成

                // Both buttons follow ribbonView.Active here. The cell handler may later narrow
                // the make-TM button alone.
                _outputFolderDataButton.Enabled = ribbonView.Active;            // TM出力フォルダーの出力

                // Tag holds the RibbonButton whose image is shown on the split button (first set
                // to the make-TM button), so the face is enabled exactly when that button is. The
                // cast needs Tag to be a RibbonButton.
                _splBtn.ButtonEnabled = ((RibbonButton)_splBtn.Tag).Enabled;
            }
        }

        // ■要求編集セルから行挿入オプションの追加
        // 選択セルのイベント
        public void UpdateChangeTMCellEventHandler(object sender, EventArgs e)
        {
            // TM行挿入モードのON/OFF確認
            if(Properties.Settings.Default.ENV_SETTING_SELCOLINS == false)
            {
                // With row-insert mode off, changing the selected cell leaves both buttons as the
                // sheet handler set them.
                return;
            }

            // 送信者を取得
            TMRibbonView ribbonView;
            ribbonView = (sender as TMRibbonView);
            if (ribbonView != null)
            {
                bool enable = false;
                // The make-TM button is enabled only when the selection is not multi-cell and
                // SelectionState._column is set. For example, a multi-cell selection disables it
                // even when _column is true.
                if (!ribbonView.SelectionState._multiCell &&
                    ribbonView.SelectionState._column)
                {
                    enable = true;
                }
                // Only the make-TM button is touched. The output button keeps the state the sheet
                // handler gave it.
                _folderMakeTMButton.Enabled = enable;

                // The split button is refreshed after the child button, so its face picks up the
                // new state when Tag points at the make-TM button.
                _splBtn.ButtonEnabled = ((RibbonButton)_splBtn.Tag).Enabled;
            }
        }
    }
}
