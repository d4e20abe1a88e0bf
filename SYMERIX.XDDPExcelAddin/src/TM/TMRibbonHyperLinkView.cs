/*
 * Connects the ribbon's hyperlink buttons to link operations on the TM sheet. InitializeComponent
 * takes the existing buttons from the ribbon, puts the model-link and source-link buttons behind
 * one split button, and creates the delegate for Excel's SheetSelectionChange event. The link
 * actions pass the active workbook's full path to the LinkController singleton and turn its result
 * type into a message box. The sheet-change handler attaches that Excel event when the sheet's
 * GUIDActive state turns on and detaches it when it turns off. It keeps _eventSheetSelectionChange
 * in step so the event is added only once and Dispose removes it only if it is attached. While the
 * event is attached, every selection change re-checks the link cells and reloads the button states
 * from LinkController flags. InitializeComponent must run before any other member, since they all
 * use the fields it fills.
 */
using System;
using System.Runtime.InteropServices;

using SYMERIX.Common;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// MIXDDPExcelアドイン
    /// リボン_ハイパーリンク
    /// リボン_ハイパーリンク_View
    /// </summary>
    public class TMRibbonHyperLinkView : ITMRibbonPartView, IDisposable
    {
        // ■定数

        // ■メンバー変数
        /// <summary>
        /// Excelシート選択変更イベント
        /// </summary>
        private AppEvents_SheetSelectionChangeEventHandler EventDel_SheetSelectionChange;

        /// <summary>
        /// イベントの追加フラグ
        /// </summary>
        private bool _eventSheetSelectionChange = false;

        /// <summary>
        /// ハイパーリンクボタン
        /// </summary>
        private RibbonSplitButton _splBtn = null;

        /// <summary>
        /// モデルへのリンクボタン
        /// </summary>
        private RibbonButton _modelLinkButton = null;

        /// <summary>
        /// 要求元リンクボタン
        /// </summary>
        private RibbonButton _srcLinkButton = null;

        /// <summary>
        /// 要求元参照出力ボタン
        /// </summary>
        private RibbonButton _srcFindRefButton = null;

        /// <summary>
        /// 要求元参照リンクボタン
        /// </summary>
        private RibbonButton _srcFindRefResultSrcButton = null;

        /// <summary>
        /// 要求元参照リンククリアボタン
        /// </summary>
        private RibbonButton _srcRefResultClearButton = null;

        // ■コンストラクタ

        // ■プロパティ

        // ■メソッド
        /// <summary>
        /// リボンのボタンを取得しイベントを設定
        /// </summary>
        /// <param name="ribbon">リボン</param>
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            _splBtn = ribbon.tmLinkSplitButton;
            _modelLinkButton = ribbon.modelLinkButton;
            _srcLinkButton = ribbon.srcLinkButton;
            _srcFindRefButton = ribbon.srcFindRefButton;
            _srcFindRefResultSrcButton = ribbon.srcFindRefResultSrcButton;
            _srcRefResultClearButton = ribbon.srcRefResultClearButton;
            _splBtn.Tag = _modelLinkButton;
            _splBtn.OfficeImageId = _modelLinkButton.OfficeImageId;

            _modelLinkButton.Click += new RibbonControlEventHandler(tmLinkSplitButton_Click);
            _srcLinkButton.Click += new RibbonControlEventHandler(tmLinkSplitButton_Click);
            _splBtn.Click += new RibbonControlEventHandler(tmLinkSplitButton_Click);
            _srcFindRefButton.Click += new RibbonControlEventHandler(_srcFindRefButton_Click);
            _srcFindRefResultSrcButton.Click += new RibbonControlEventHandler(_srcRefResultSrcButton_Click);
            _srcRefResultClearButton.Click += new RibbonControlEventHandler(_srcRefResultClearButton_Click);

            EventDel_SheetSelectionChange = new AppEvents_SheetSelectionChangeEventHandler(SheetSelectionChangeEventHandler);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // リンクコントローラー
            LinkController.Instance.Dispose();

            // イベント削除
            _modelLinkButton.Click -= new RibbonControlEventHandler(tmLinkSplitButton_Click);
            _srcLinkButton.Click -= new RibbonControlEventHandler(tmLinkSplitButton_Click);
            _splBtn.Click -= new RibbonControlEventHandler(tmLinkSplitButton_Click);

            _srcFindRefButton.Click -= new RibbonControlEventHandler(_srcFindRefButton_Click);
            _srcFindRefResultSrcButton.Click -= new RibbonControlEventHandler(_srcRefResultSrcButton_Click);
            _srcRefResultClearButton.Click -= new RibbonControlEventHandler(_srcRefResultClearButton_Click);

            // The flag stops Dispose from removing an Excel event handler that was never attached,
            // and it is cleared so a second Dispose does nothing here.
            if (_eventSheetSelectionChange)
            {
                // The Application object is cast to AppEvents_Event to reach its event interface,
                // the same cast used when the handler is attached.
                AppEvents_Event ThisApp = (AppEvents_Event)Globals.ThisAddIn.Application.Application;
                ThisApp.SheetSelectionChange -= EventDel_SheetSelectionChange;
                _eventSheetSelectionChange = false;
            }
        }

        /// <summary>
        /// ボタンの有効無効
        /// </summary>
        /// <param name="forceDisable">強制無効</param>
        private void SetLinkButtonEnabled(bool forceDisable)
        {
            // TM選択セルを範囲が不明なとき、ボタンを無効にする
            if (forceDisable)
            {
                // A forced disable turns off both link buttons and the reference-find and
                // reference-link buttons. It leaves the clear button alone, because only RefActive
                // in the sheet handler controls that one.
                _modelLinkButton.Enabled = false;
                _srcLinkButton.Enabled = false;
                // This line must come after the child buttons are set, because the split button
                // copies the state of whichever child its Tag currently holds.
                _splBtn.ButtonEnabled = ((RibbonButton)_splBtn.Tag).Enabled;

                _srcFindRefButton.Enabled = false;
                _srcFindRefResultSrcButton.Enabled = false;
            }
            else
            {
                // リンクコントローラー
                LinkController linkController = LinkController.Instance;
                // These flags reflect the most recent CheckAndSetLinkCell and
                // CheckAndSetRefLinkCell calls, so callers run those checks first and then call
                // this method with false.
                _modelLinkButton.Enabled = linkController.ModelLinkEnable;
                _srcLinkButton.Enabled = linkController.SourceLinkEnable;
                _splBtn.ButtonEnabled = ((RibbonButton)_splBtn.Tag).Enabled;

                _srcFindRefButton.Enabled = linkController.RefFindDoneEnable;
                _srcFindRefResultSrcButton.Enabled = linkController.RefSourceLinkEnable;
            }
        }

        /// <summary>
        /// ボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmLinkSplitButton_Click(object sender, RibbonControlEventArgs e)
        {
            // クリックされたボタンで分割ボタンの表示を入れ替える
            RibbonButton button = TMRibbonView.SplitButton_Click(_splBtn, sender);
            TMRibbonView ribbonView = TMRibbonView.Instance;

            // The link and reference calls below all take the full path of the active workbook,
            // and the result messages report file names from LinkController.
            String filename = Globals.ThisAddIn.Application.Application.ActiveWorkbook.FullName;

            IntPtr hwnd = (IntPtr)(Globals.ThisAddIn.Application.Hwnd);
            XDDPExcelLinkResult result;
            // The split button itself is also a sender here. Whatever button SplitButton_Click
            // returns decides the action, and any other button returns without showing anything.
            if (button == _modelLinkButton)
            {
                // Modelへリンク
                result = LinkController.Instance.ModelLinkDone(filename);
            }
            else if (button == _srcLinkButton)
            {
                // 要求元と当該要求へリンク
                result = LinkController.Instance.SourceLinkDone(filename);
            }
            else
            {
                // どれにも合致しない
                return;
            }

            // 処理結果の表示制御
            switch (result._type)
            {
                // Only a successful open is reported, here with a plain MessageBox that has no
                // owner window. Any result type not listed shows nothing.
                case XDDPExcelLinkResultType.SUCCESS_OPEN:
                    // ファイルを開いて成功
                    System.Windows.Forms.MessageBox.Show(
                            String.Format(SYMERIX.XDDPExcelAddin.Properties.Resources.TMLINK_SUCCESS_OPEN_FORMAT, result._openFilename),
                            SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_INFORMATION,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information);
                    break;

                // A missing file name and a missing project file share one warning, formatted with
                // result._openFilename.
                case XDDPExcelLinkResultType.ERROR_NOFILENAME:
                case XDDPExcelLinkResultType.ERROR_NOPROJECTFILE:
                    // ファイル名/プロジェクトファイルがみつからないからエラー
                    MSGBox.Show(hwnd, String.Format(SYMERIX.XDDPExcelAddin.Properties.Resources.TMLINK_ERROR_NOPROJECTFILE_FORMAT, result._openFilename),
                        SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_ERROR,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                    break;
            }
        }

        /// <summary>
        /// シート変更イベント時のハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        public void UpdateChangeTMSheetEventHandler(object sender, EventArgs e)
        {
            // 送信者を取得
            TMRibbonView ribbonView = (sender as TMRibbonView);

            // リンクコントローラー
            LinkController linkController = LinkController.Instance;

            // Everything inside the if needs a TMRibbonView sender, but linkController.ChangeSheet
            // at the end runs for any sender.
            if (ribbonView != null)
            {
                // 要求リンクボタンの有無
                _srcRefResultClearButton.Enabled = ribbonView.RefActive;

                // GUIDシートの有無
                if (ribbonView.GUIDActive != _eventSheetSelectionChange)
                {
                    // シートの有効無効
                    linkController.ChangeSheetLinkActive(ribbonView.GUIDActive);

                    // シートにGUIDが含まれている場所を選択したら
                    if (ribbonView.GUIDActive)
                    {
                        // イベントの追加
                        AppEvents_Event ThisApp = (AppEvents_Event)Globals.ThisAddIn.Application.Application;
                        // This branch runs only when GUIDActive has just become true while the
                        // flag was false, so the handler is attached once and not added again on
                        // each sheet change.
                        ThisApp.SheetSelectionChange += EventDel_SheetSelectionChange;
                        _eventSheetSelectionChange = true;

                        // 現在の選択セルでリンクセルを確認
                        linkController.CheckAndSetLinkCell(ribbonView.TmGUIDNameRange, Globals.ThisAddIn.Application.Selection, ribbonView.TmNameRange);
                        // Both checks read the current Excel selection before SetLinkButtonEnabled
                        // runs, because the enable flags it reads come from these checks.
                        linkController.CheckAndSetRefLinkCell(ribbonView.TmRefNameRange, Globals.ThisAddIn.Application.Selection, ribbonView.TmNameRange);

                        // ボタンの有効無効
                        SetLinkButtonEnabled(false);
                    }
                    else
                    {
                        // イベントの削除
                        AppEvents_Event ThisApp = (AppEvents_Event)Globals.ThisAddIn.Application.Application;
                        // GUIDActive has just become false while the event was attached, so the
                        // event is detached and the buttons are forced off.
                        ThisApp.SheetSelectionChange -= EventDel_SheetSelectionChange;
                        _eventSheetSelectionChange = false;

                        // ボタンの有効無効
                        SetLinkButtonEnabled(true);
                    }
                }
                else if (ribbonView.GUIDActive)
                {
                    // 現在の選択セルでリンクセルを確認
                    linkController.CheckAndSetLinkCell(ribbonView.TmGUIDNameRange, Globals.ThisAddIn.Application.Selection, ribbonView.TmNameRange);
                    // GUIDActive is unchanged and true, so the event is already attached and only
                    // the current selection is checked again.
                    linkController.CheckAndSetRefLinkCell(ribbonView.TmRefNameRange, Globals.ThisAddIn.Application.Selection, ribbonView.TmNameRange);

                    // ボタンの有効無効
                    SetLinkButtonEnabled(false);
                }
                else
                {
                    // GUIDActive is false and the flag already matches it, so the buttons are
                    // forced off without touching the Excel event.
                    _eventSheetSelectionChange = false;

                    // ボタンの有効無効
                    SetLinkButtonEnabled(true);
                }
            }

            // シート変更イベント
            linkController.ChangeSheet();
        }

        // ■要求元参照の出力
        private void _srcFindRefButton_Click(object sender, RibbonControlEventArgs e)
        {
            TMRibbonView ribbonView = TMRibbonView.Instance;
            IntPtr hwnd = (IntPtr)(Globals.ThisAddIn.Application.Hwnd);

            String filename = Globals.ThisAddIn.Application.Application.ActiveWorkbook.FullName;

            // リンクコントローラー
            LinkController linkController = LinkController.Instance;

            XDDPExcelLinkResult result;

            // The reference-find result is shown only for the two error types. A success shows no
            // message.
            result = linkController.SourceFindRefDone(filename);

            switch (result._type)
            {
                case XDDPExcelLinkResultType.ERROR_NOFILENAME:
                case XDDPExcelLinkResultType.ERROR_NOPROJECTFILE:
                    // ファイル名/プロジェクトファイルがみつからないからエラー
                    MSGBox.Show(hwnd, String.Format(SYMERIX.XDDPExcelAddin.Properties.Resources.TMLINK_ERROR_NOPROJECTFILE_FORMAT, result._openFilename),
                        SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_ERROR,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                    break;
            }
        }

        // ■要求元参照と参照先要求へリンク
        private void _srcRefResultSrcButton_Click(object sender, RibbonControlEventArgs e)
        {
            String filename = Globals.ThisAddIn.Application.Application.ActiveWorkbook.FullName;

            // TMリボンビュー
            TMRibbonView ribbonView = TMRibbonView.Instance;
            IntPtr hwnd = (IntPtr)(Globals.ThisAddIn.Application.Hwnd);

            XDDPExcelLinkResult result;

            // TM参照関連を開く、シートを開く
            result = LinkController.Instance.SourceRefLinkDone(filename);

            // As with the link buttons, a missing file name and a missing project file both show
            // the same warning built from result._openFilename.
            switch (result._type)
            {
                case XDDPExcelLinkResultType.ERROR_NOFILENAME:
                case XDDPExcelLinkResultType.ERROR_NOPROJECTFILE:
                    // ファイル名/プロジェクトファイルがみつからないからエラー
                    MSGBox.Show(hwnd, String.Format(SYMERIX.XDDPExcelAddin.Properties.Resources.TMLINK_ERROR_NOPROJECTFILE_FORMAT, result._openFilename),
                        SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_ERROR,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                    break;
            }
        }

        // ■要求元参照のクリア
        private void _srcRefResultClearButton_Click(object sender, RibbonControlEventArgs e)
        {
            // Clearing is handed to the SRCRefContorller singleton. The button's enabled state is
            // set by RefActive in the sheet-change handler.
            SRCRefContorller.Instance.SRCRefResultClear();
        }

        // ■要求編集セルから行挿入オプションの追加
        // 選択セルのイベント
        public void UpdateChangeTMCellEventHandler(object sender, EventArgs e)
        {
        }

        // ■TMシートの選択セル変更イベント
        /// <summary>
        /// シートの選択セル変更イベント
        /// GUITを含むTM列なら
        /// CheckAndSetLinkCellを呼び出し、ボタンを有効化、無効化する
        /// </summary>
        /// <param name="Sh">シート</param>
        /// <param name="Target">選択部</param>
        private void SheetSelectionChangeEventHandler(object Sh, Range Target)
        {
            // TMリボンビュー
            TMRibbonView ribbonView = TMRibbonView.Instance;

            // Excel passes the newly selected range as Target, and the checks use it in place of
            // Application.Selection. Then the button states are reloaded from the updated
            // LinkController flags.
            if (ribbonView != null)
            {
                // ここにイベント処理
                LinkController.Instance.CheckAndSetLinkCell(ribbonView.TmGUIDNameRange, Target, ribbonView.TmNameRange);
                LinkController.Instance.CheckAndSetRefLinkCell(ribbonView.TmRefNameRange, Target, ribbonView.TmNameRange);

                // ボタンの有効無効
                SetLinkButtonEnabled(false);
            }
        }
    }
}
