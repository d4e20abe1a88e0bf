/*
 * Adds two split buttons to the ribbon, one for rows and one for columns, each holding a "show and
 * move" item and a "show only" item, and handles their clicks. Clicks on either item or on the
 * split button face go to one handler per axis. The handler asks OLRibbonView.SplitButton_Click
 * which item is meant, then calls OLPickupProc.ShowParentOutline with the current selection, the
 * row or column search order and a move flag. A warning or error box is shown depending on the
 * result. InitializeComponent must run before Dispose, because Dispose detaches the handlers
 * through the fields it sets.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using SYMERIX.Common;

namespace SYMERIX.XDDPExcelAddin.Outline
{
    /// <summary>
    /// [アウトライン機能：親表示機能リボンView]
    /// </summary>
    public class OLRibbonShowParentView : IOLRibbonPartView, IDisposable
    {
        /// <summary>
        /// [ボタン参照：親行表示スプリットボタン]
        /// </summary>
        private RibbonSplitButton _showParentRowSplBtn;
        /// <summary>
        /// [ボタン参照：親行表示・移動ボタン]
        /// </summary>
        private RibbonButton _showAndMoveParentRowBtn;
        /// <summary>
        /// [ボタン参照：親行表示ボタン]
        /// </summary>
        private RibbonButton _showParentRowBtn;

        /// <summary>
        /// [ボタン参照：親列表示スプリットボタン]
        /// </summary>
        private RibbonSplitButton _showParentColumnSplBtn;
        /// <summary>
        /// [ボタン参照：親列表示・移動ボタン]
        /// </summary>
        private RibbonButton _showAndMoveParentColumnBtn;
        /// <summary>
        /// [ボタン参照：親列表示ボタン]
        /// </summary>
        private RibbonButton _showParentColumnBtn;

        /// <summary>
        /// [初期化メイン(部分クラス用)]
        /// </summary>
        /// <param name="ribbon">[リボン参照]</param>
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            // ---- ボタン処理初期化 ----
            // -- [親行表示]グループ --
            // [ボタンオブジェクト生成]
            this._showAndMoveParentRowBtn = ribbon.Factory.CreateRibbonButton();
            this._showAndMoveParentRowBtn.Label = "行親表示・移動";
            this._showAndMoveParentRowBtn.OfficeImageId = "BrowsePrevious";

            // [ボタンオブジェクト生成]
            this._showParentRowBtn = ribbon.Factory.CreateRibbonButton();
            this._showParentRowBtn.Label = "行親表示";
            this._showParentRowBtn.OfficeImageId = "OutlineMoveUp";

            // [ボタンオブジェクト追加：親行表示-表示・移動]
            ribbon.showParentRowOLSplitButton.Items.Add(this._showAndMoveParentRowBtn);
            // [ボタンオブジェクト追加：親行表示-表示のみ]
            ribbon.showParentRowOLSplitButton.Items.Add(this._showParentRowBtn);

            // [スプリットボタン設定：初期状態]
            ribbon.showParentRowOLSplitButton.Tag = this._showAndMoveParentRowBtn;
            ribbon.showParentRowOLSplitButton.OfficeImageId = this._showAndMoveParentRowBtn.OfficeImageId;

            // [イベントハンドラ設定：親行表示-表示・移動]
            this._showAndMoveParentRowBtn.Click += new RibbonControlEventHandler(this.showParentRowOLSplitButton_Click);

            // [イベントハンドラ設定：親行表示-表示のみ]
            this._showParentRowBtn.Click += new RibbonControlEventHandler(this.showParentRowOLSplitButton_Click);

            // [スプリットボタンクリックイベント追加]
            ribbon.showParentRowOLSplitButton.Click += new RibbonControlEventHandler(this.showParentRowOLSplitButton_Click);

            // [ボタン参照]
            this._showParentRowSplBtn = ribbon.showParentRowOLSplitButton;


            // -- [親列表示]グループ --
            // [ボタンオブジェクト生成]
            this._showAndMoveParentColumnBtn = ribbon.Factory.CreateRibbonButton();
            this._showAndMoveParentColumnBtn.Label = "列親表示・移動";
            this._showAndMoveParentColumnBtn.OfficeImageId = "OutlinePromoteToHeading";

            // [ボタンオブジェクト生成]
            this._showParentColumnBtn = ribbon.Factory.CreateRibbonButton();
            this._showParentColumnBtn.Label = "列親表示";
            this._showParentColumnBtn.OfficeImageId = "OutlinePromote";

            // [ボタンオブジェクト追加：親列表示-表示・移動]
            ribbon.showParentColumnOLSplitButton.Items.Add(this._showAndMoveParentColumnBtn);
            // [ボタンオブジェクト追加：親列表示-表示のみ]
            ribbon.showParentColumnOLSplitButton.Items.Add(this._showParentColumnBtn);

            // [スプリットボタン設定：初期状態]
            ribbon.showParentColumnOLSplitButton.Tag = this._showAndMoveParentColumnBtn;
            ribbon.showParentColumnOLSplitButton.OfficeImageId = this._showAndMoveParentColumnBtn.OfficeImageId;

            // [イベントハンドラ設定：親列表示-表示・移動]
            this._showAndMoveParentColumnBtn.Click += new RibbonControlEventHandler(this.showParentColumnOLSplitButton_Click);

            // [イベントハンドラ設定：親列表示-表示のみ]
            this._showParentColumnBtn.Click += new RibbonControlEventHandler(this.showParentColumnOLSplitButton_Click);

            // [スプリットボタンクリックイベント追加]
            ribbon.showParentColumnOLSplitButton.Click += new RibbonControlEventHandler(this.showParentColumnOLSplitButton_Click);

            // [ボタン参照]
            this._showParentColumnSplBtn = ribbon.showParentColumnOLSplitButton;
        }

        #region [Disposableインターフェース実装]
        /// <summary>
        /// [後始末]
        /// </summary>
        public void Dispose()
        {
            // [イベント登録解除：親行表示-表示・移動]
            this._showAndMoveParentRowBtn.Click -= new RibbonControlEventHandler(this.showParentRowOLSplitButton_Click);

            // [イベント登録解除：親行表示-表示のみ]
            this._showParentRowBtn.Click -= new RibbonControlEventHandler(this.showParentRowOLSplitButton_Click);

            // [イベント登録解除：スプリットボタン]
            this._showParentRowSplBtn.Click -= new RibbonControlEventHandler(this.showParentRowOLSplitButton_Click);



            // [イベント登録解除：親列表示-表示・移動]
            this._showAndMoveParentColumnBtn.Click -= new RibbonControlEventHandler(this.showParentColumnOLSplitButton_Click);

            // [イベント登録解除：親列表示-表示のみ]
            this._showParentColumnBtn.Click -= new RibbonControlEventHandler(this.showParentColumnOLSplitButton_Click);

            // [イベント登録解除：スプリットボタン]
            this._showParentColumnSplBtn.Click -= new RibbonControlEventHandler(this.showParentColumnOLSplitButton_Click);
        }
        #endregion

        #region [親行表示アクション]
        /// <summary>
        /// [親行表示スプリットボタンイベントハンドラ]
        /// </summary>
        /// <param name="sender">[イベントオブジェクト]</param>
        /// <param name="e">[イベントデータ]</param>
        private void showParentRowOLSplitButton_Click(object sender, RibbonControlEventArgs e)
        {
            // The split button face replays the item last chosen, which is stored in its Tag;
            // choosing an item updates that Tag. The result can be null when sender is not a
            // RibbonButton or Tag holds none; then neither branch below matches.
            RibbonButton clickedBtn = OLRibbonView.SplitButton_Click(this._showParentRowSplBtn, sender);

            // Excel reports its main window handle as an int; wrapped here so it can own the
            // message boxes shown below.
            IntPtr mainXlAppHwnd = new IntPtr(Globals.ThisAddIn.Application.Hwnd);

            // Starting from ERROR means that a click matching neither item reaches the general
            // error message instead of passing silently.
            OLParentResultType showResult = OLParentResultType.ERROR;

            // Matched by reference against the item instances created in InitializeComponent; the
            // two calls differ only in the final flag.
            if (clickedBtn == this._showParentRowBtn)
            {
                // [親行表示ボタンの場合]
                showResult = OLPickupProc.ShowParentOutline(
                    Globals.ThisAddIn.Application.Selection, XlSearchOrder.xlByRows, false);
            }
            else if (clickedBtn == this._showAndMoveParentRowBtn)
            {
                // [親行表示移動ボタンの場合]
                showResult = OLPickupProc.ShowParentOutline(
                    Globals.ThisAddIn.Application.Selection, XlSearchOrder.xlByRows, true);
            }

            // [戻り値によるメッセージ展開]
            switch (showResult)
            {
                // Results not named in this switch show no message, so a successful result ends
                // the click quietly.
                case OLParentResultType.ERROR_MULTISELECT:
                    // [表示対象一意選択エラー]
                    MSGBox.Show(
                        mainXlAppHwnd, 
                        SYMERIX.XDDPExcelAddin.Properties.Resources.MSG_OLSHOWPARENT_MULTISELECT,
                        SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_ERROR, 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;

                // Anything ShowParentOutline reports as ERROR, as well as the unmatched-button
                // case above, shows this message with the error icon.
                case OLParentResultType.ERROR:
                    MSGBox.Show(
                        mainXlAppHwnd,
                        SYMERIX.XDDPExcelAddin.Properties.Resources.MSG_ERROR_OTHER,
                        SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_ERROR,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }
        #endregion

        #region [親列表示アクション]
        /// <summary>
        /// [親列表示スプリットボタンイベントハンドラ]
        /// </summary>
        /// <param name="sender">[イベントオブジェクト]</param>
        /// <param name="e">[イベントデータ]</param>
        private void showParentColumnOLSplitButton_Click(object sender, RibbonControlEventArgs e)
        {
            // Uses the column split button, so its remembered item in Tag is kept separately from
            // the row split button's. For example, picking "列親表示" makes later face clicks run
            // show-only for columns, while rows keep their own choice.
            RibbonButton clickedBtn = OLRibbonView.SplitButton_Click(this._showParentColumnSplBtn, sender);

            IntPtr mainXlAppHwnd = new IntPtr(Globals.ThisAddIn.Application.Hwnd);

            OLParentResultType showResult = OLParentResultType.ERROR;

            // xlByColumns here is the only difference from the row handler's calls, so the same
            // OLPickupProc routine serves both axes.
            if (clickedBtn == this._showParentColumnBtn)
            {
                // [親列表示ボタンの場合]
                showResult = OLPickupProc.ShowParentOutline(
                    Globals.ThisAddIn.Application.Selection, XlSearchOrder.xlByColumns, false);
            }
            else if (clickedBtn == this._showAndMoveParentColumnBtn)
            {
                // [親列表示移動ボタンの場合]
                showResult = OLPickupProc.ShowParentOutline(
                    Globals.ThisAddIn.Application.Selection, XlSearchOrder.xlByColumns, true);
            }

            // [戻り値によるメッセージ展開]
            switch (showResult)
            {
                // Same multi-selection warning as for rows, shown with the warning icon rather
                // than the error icon.
                case OLParentResultType.ERROR_MULTISELECT:
                    // [表示対象一意選択エラー]
                    MSGBox.Show(
                        mainXlAppHwnd,
                        SYMERIX.XDDPExcelAddin.Properties.Resources.MSG_OLSHOWPARENT_MULTISELECT,
                        SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_ERROR,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;

                // Fallback error, reached both on a failed call and when no item was matched.
                case OLParentResultType.ERROR:
                    MSGBox.Show(
                        mainXlAppHwnd,
                        SYMERIX.XDDPExcelAddin.Properties.Resources.MSG_ERROR_OTHER,
                        SYMERIX.XDDPExcelAddin.Properties.Resources.TITLE_ERROR,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }
        #endregion
    }
}
