/*
 * Builds the ribbon controls for showing Excel outline groups and turns their clicks into calls to
 * OLPickupProc.ShowOutline. InitializeComponent must run first. It creates nine child buttons for
 * each axis through the ribbon factory, adds them to the ribbon's existing row and column split
 * buttons, and wires one shared click handler per axis. Dispose unhooks those same handlers so the
 * buttons can be built again. Each handler maps the button it gets from
 * OLRibbonView.SplitButton_Click to a level from 1 to 9. It then passes that level with a range
 * from GetSelectionRange, which narrows column requests to the TM tag-name column when one is set.
 */
using System;

using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;

namespace SYMERIX.XDDPExcelAddin.Outline
{
    public class OLRibbonShowOutlineView : IOLRibbonPartView, IDisposable
    {
        /// <summary>
        /// This split button is not created here but taken from the ribbon's showRowOLSplitButton.
        /// InitializeComponent sets its Tag and image to those of the level-1 row button.
        /// </summary>
        private RibbonSplitButton _showOutlineRowSplBtn;
        /// <summary>
        /// The nine row buttons use OfficeImageId "_1" to "_9". Each is matched by reference in
        /// showOutlineRowSplitButton_Click to the level of the same number.
        /// </summary>
        private RibbonButton _show1GroupRowOLButton;
        private RibbonButton _show2GroupRowOLButton;
        private RibbonButton _show3GroupRowOLButton;
        private RibbonButton _show4GroupRowOLButton;
        private RibbonButton _show5GroupRowOLButton;
        private RibbonButton _show6GroupRowOLButton;
        private RibbonButton _show7GroupRowOLButton;
        private RibbonButton _show8GroupRowOLButton;
        private RibbonButton _show9GroupRowOLButton;

        /// <summary>
        /// This split button is taken from the ribbon's showColumnOLSplitButton. Its Tag and image
        /// start out as those of the level-1 column button.
        /// </summary>
        private RibbonSplitButton _showOutlineColumnSplBtn;
        /// <summary>
        /// The nine column buttons use OfficeImageId "A" to "I". Each is matched by reference in
        /// showOutlineColumnSplitButton_Click to levels 1 to 9 in that order.
        /// </summary>
        private RibbonButton _show1GroupColumnOLButton;
        private RibbonButton _show2GroupColumnOLButton;
        private RibbonButton _show3GroupColumnOLButton;
        private RibbonButton _show4GroupColumnOLButton;
        private RibbonButton _show5GroupColumnOLButton;
        private RibbonButton _show6GroupColumnOLButton;
        private RibbonButton _show7GroupColumnOLButton;
        private RibbonButton _show8GroupColumnOLButton;
        private RibbonButton _show9GroupColumnOLButton;

        //--------------------------------------------------------------------------------------
        // IOLRibbonPartViewインターフェース実装
        //--------------------------------------------------------------------------------------
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            // ribbonを初期化する(ボタンを作り直すために、独自で、Disposeメソッドを用意し、このメソッドを呼べるようにしとく)

            // 行アウトライン用
            this._show1GroupRowOLButton = ribbon.Factory.CreateRibbonButton();
            this._show1GroupRowOLButton.Label = "グループ1の行表示";
            this._show1GroupRowOLButton.OfficeImageId = "_1";
            this._show2GroupRowOLButton = ribbon.Factory.CreateRibbonButton();
            this._show2GroupRowOLButton.Label = "グループ2の行まで表示";
            this._show2GroupRowOLButton.OfficeImageId = "_2";
            this._show3GroupRowOLButton = ribbon.Factory.CreateRibbonButton();
            this._show3GroupRowOLButton.Label = "グループ3の行まで表示";
            this._show3GroupRowOLButton.OfficeImageId = "_3";
            this._show4GroupRowOLButton = ribbon.Factory.CreateRibbonButton();
            this._show4GroupRowOLButton.Label = "グループ4の行まで表示";
            this._show4GroupRowOLButton.OfficeImageId = "_4";
            this._show5GroupRowOLButton = ribbon.Factory.CreateRibbonButton();
            this._show5GroupRowOLButton.Label = "グループ5の行まで表示";
            this._show5GroupRowOLButton.OfficeImageId = "_5";
            this._show6GroupRowOLButton = ribbon.Factory.CreateRibbonButton();
            this._show6GroupRowOLButton.Label = "グループ6の行まで表示";
            this._show6GroupRowOLButton.OfficeImageId = "_6";
            this._show7GroupRowOLButton = ribbon.Factory.CreateRibbonButton();
            this._show7GroupRowOLButton.Label = "グループ7の行まで表示";
            this._show7GroupRowOLButton.OfficeImageId = "_7";
            this._show8GroupRowOLButton = ribbon.Factory.CreateRibbonButton();
            this._show8GroupRowOLButton.Label = "グループ8の行まで表示";
            this._show8GroupRowOLButton.OfficeImageId = "_8";
            this._show9GroupRowOLButton = ribbon.Factory.CreateRibbonButton();
            this._show9GroupRowOLButton.Label = "グループ9の行まで表示";
            this._show9GroupRowOLButton.OfficeImageId = "_9";

            this._showOutlineRowSplBtn = ribbon.showRowOLSplitButton;
            this._showOutlineRowSplBtn.Items.Add(this._show1GroupRowOLButton);
            this._showOutlineRowSplBtn.Items.Add(this._show2GroupRowOLButton);
            this._showOutlineRowSplBtn.Items.Add(this._show3GroupRowOLButton);
            this._showOutlineRowSplBtn.Items.Add(this._show4GroupRowOLButton);
            this._showOutlineRowSplBtn.Items.Add(this._show5GroupRowOLButton);
            this._showOutlineRowSplBtn.Items.Add(this._show6GroupRowOLButton);
            this._showOutlineRowSplBtn.Items.Add(this._show7GroupRowOLButton);
            this._showOutlineRowSplBtn.Items.Add(this._show8GroupRowOLButton);
            this._showOutlineRowSplBtn.Items.Add(this._show9GroupRowOLButton);
            this._showOutlineRowSplBtn.Tag = this._show1GroupRowOLButton;
            this._showOutlineRowSplBtn.OfficeImageId = this._show1GroupRowOLButton.OfficeImageId;
            this._show1GroupRowOLButton.Click += new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show2GroupRowOLButton.Click += new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show3GroupRowOLButton.Click += new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show4GroupRowOLButton.Click += new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show5GroupRowOLButton.Click += new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show6GroupRowOLButton.Click += new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show7GroupRowOLButton.Click += new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show8GroupRowOLButton.Click += new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show9GroupRowOLButton.Click += new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._showOutlineRowSplBtn.Click += new RibbonControlEventHandler(showOutlineRowSplitButton_Click);

            // 列アウトライン用
            this._show1GroupColumnOLButton = ribbon.Factory.CreateRibbonButton();
            this._show1GroupColumnOLButton.Label = "グループ1の列表示";
            this._show1GroupColumnOLButton.OfficeImageId = "A";
            this._show2GroupColumnOLButton = ribbon.Factory.CreateRibbonButton();
            this._show2GroupColumnOLButton.Label = "グループ2の列まで表示";
            this._show2GroupColumnOLButton.OfficeImageId = "B";
            this._show3GroupColumnOLButton = ribbon.Factory.CreateRibbonButton();
            this._show3GroupColumnOLButton.Label = "グループ3の列まで表示";
            this._show3GroupColumnOLButton.OfficeImageId = "C";
            this._show4GroupColumnOLButton = ribbon.Factory.CreateRibbonButton();
            this._show4GroupColumnOLButton.Label = "グループ4の列まで表示";
            this._show4GroupColumnOLButton.OfficeImageId = "D";
            this._show5GroupColumnOLButton = ribbon.Factory.CreateRibbonButton();
            this._show5GroupColumnOLButton.Label = "グループ5の列まで表示";
            this._show5GroupColumnOLButton.OfficeImageId = "E";
            this._show6GroupColumnOLButton = ribbon.Factory.CreateRibbonButton();
            this._show6GroupColumnOLButton.Label = "グループ6の列まで表示";
            this._show6GroupColumnOLButton.OfficeImageId = "F";
            this._show7GroupColumnOLButton = ribbon.Factory.CreateRibbonButton();
            this._show7GroupColumnOLButton.Label = "グループ7の列まで表示";
            this._show7GroupColumnOLButton.OfficeImageId = "G";
            this._show8GroupColumnOLButton = ribbon.Factory.CreateRibbonButton();
            this._show8GroupColumnOLButton.Label = "グループ8の列まで表示";
            this._show8GroupColumnOLButton.OfficeImageId = "H";
            this._show9GroupColumnOLButton = ribbon.Factory.CreateRibbonButton();
            this._show9GroupColumnOLButton.Label = "グループ9の列まで表示";
            this._show9GroupColumnOLButton.OfficeImageId = "I";
            this._showOutlineColumnSplBtn = ribbon.showColumnOLSplitButton;
            this._showOutlineColumnSplBtn.Items.Add(this._show1GroupColumnOLButton);
            this._showOutlineColumnSplBtn.Items.Add(this._show2GroupColumnOLButton);
            this._showOutlineColumnSplBtn.Items.Add(this._show3GroupColumnOLButton);
            this._showOutlineColumnSplBtn.Items.Add(this._show4GroupColumnOLButton);
            this._showOutlineColumnSplBtn.Items.Add(this._show5GroupColumnOLButton);
            this._showOutlineColumnSplBtn.Items.Add(this._show6GroupColumnOLButton);
            this._showOutlineColumnSplBtn.Items.Add(this._show7GroupColumnOLButton);
            this._showOutlineColumnSplBtn.Items.Add(this._show8GroupColumnOLButton);
            this._showOutlineColumnSplBtn.Items.Add(this._show9GroupColumnOLButton);
            this._showOutlineColumnSplBtn.Tag = this._show1GroupColumnOLButton;
            this._showOutlineColumnSplBtn.OfficeImageId = this._show1GroupColumnOLButton.OfficeImageId;
            this._show1GroupColumnOLButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show2GroupColumnOLButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show3GroupColumnOLButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show4GroupColumnOLButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show5GroupColumnOLButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show6GroupColumnOLButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show7GroupColumnOLButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show8GroupColumnOLButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show9GroupColumnOLButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            ribbon.showColumnOLSplitButton.Click += new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
        }

        /// <summary>
        /// This relies on InitializeComponent having set every field, since each field is
        /// dereferenced here. The new delegates compare equal to the subscribed ones by target and
        /// method, so each -= removes the handler added earlier. The buttons themselves are neither
        /// disposed nor removed from the split buttons' Items.
        /// </summary>
        public void Dispose()
        {
            // ribbonのクリックイベント削除
            // 行アウトライン用
            this._show1GroupRowOLButton.Click -= new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show2GroupRowOLButton.Click -= new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show3GroupRowOLButton.Click -= new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show4GroupRowOLButton.Click -= new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show5GroupRowOLButton.Click -= new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show6GroupRowOLButton.Click -= new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show7GroupRowOLButton.Click -= new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show8GroupRowOLButton.Click -= new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            this._show9GroupRowOLButton.Click -= new RibbonControlEventHandler(this.showOutlineRowSplitButton_Click);
            // The split button's own click was also wired in InitializeComponent, so it is
            // unhooked as well.
            this._showOutlineRowSplBtn.Click -= new RibbonControlEventHandler(showOutlineRowSplitButton_Click);

            this._show1GroupColumnOLButton.Click -= new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show2GroupColumnOLButton.Click -= new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show3GroupColumnOLButton.Click -= new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show4GroupColumnOLButton.Click -= new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show5GroupColumnOLButton.Click -= new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show6GroupColumnOLButton.Click -= new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show7GroupColumnOLButton.Click -= new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show8GroupColumnOLButton.Click -= new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            this._show9GroupColumnOLButton.Click -= new RibbonControlEventHandler(this.showOutlineColumnSplitButton_Click);
            // InitializeComponent subscribed through ribbon.showColumnOLSplitButton. That is the
            // same object as this field, so this removal matches that subscription.
            this._showOutlineColumnSplBtn.Click -= new RibbonControlEventHandler(showOutlineColumnSplitButton_Click);
        }

        //--------------------------------------------------------------------------------------

        private Excel.Range GetSelectionRange(Excel.XlSearchOrder searchOrder)
        {
            // The shared TM ribbon view supplies the tag-name range, the selection state and the
            // pickup selection item used below.
            TM.TMRibbonView tmPart = TM.TMRibbonView.Instance;

            // Row requests, and any request made while no TM name range is set, skip the
            // intersection and use Excel's live selection as is.
            if (tmPart.TmNameRange == null || searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                // ピックアップ範囲をそのまま返す
                // 行アウトラインは、列方向に全て含む必要ないので、
                // 座標TMチェック処理は行わない
                return Globals.ThisAddIn.Application.Selection;
            }
            else
            {
                // [TM].[タグ名]の列を取得し、ピックアップ範囲と比較
                Excel.Range tmTagNameRange = TM.TMPickupProc.GetTMRange(tmPart.TmNameRange);
                // For columns, the result is the selection intersected with the [TM] tag-name
                // column range, judged in column order against the pickup view's SelectRangeItem.
                return tmPart.SelectionState.GetSelectionIntersect(tmTagNameRange, searchOrder, tmPart._pickupSelectionItemView.SelectRangeItem);
            }
        }

        // アウトラインの列グループを表示
        private void showOutlineColumnSplitButton_Click(object sender, RibbonControlEventArgs e)
        {
            // The helper receives the column split button and the control that raised the event,
            // and returns the child button whose level is applied below.
            RibbonButton colGroupRibbonButton = OLRibbonView.SplitButton_Click(this._showOutlineColumnSplBtn, sender);

            IntPtr hWnd = new IntPtr(Globals.ThisAddIn.Application.Hwnd);
            int toGroupLevel;
            // Identity comparison is used, so only the exact button objects created in
            // InitializeComponent match. For example, returning _show3GroupColumnOLButton yields
            // level 3.
            if (object.ReferenceEquals(colGroupRibbonButton, _show1GroupColumnOLButton))
            {
                toGroupLevel = 1;
            }
            else if (object.ReferenceEquals(colGroupRibbonButton, _show2GroupColumnOLButton))
            {
                toGroupLevel = 2;
            }
            else if (object.ReferenceEquals(colGroupRibbonButton, _show3GroupColumnOLButton))
            {
                toGroupLevel = 3;
            }
            else if (object.ReferenceEquals(colGroupRibbonButton, _show4GroupColumnOLButton))
            {
                toGroupLevel = 4;
            }
            else if (object.ReferenceEquals(colGroupRibbonButton, _show5GroupColumnOLButton))
            {
                toGroupLevel = 5;
            }
            else if (object.ReferenceEquals(colGroupRibbonButton, _show6GroupColumnOLButton))
            {
                toGroupLevel = 6;
            }
            else if (object.ReferenceEquals(colGroupRibbonButton, _show7GroupColumnOLButton))
            {
                toGroupLevel = 7;
            }
            else if (object.ReferenceEquals(colGroupRibbonButton, _show8GroupColumnOLButton))
            {
                toGroupLevel = 8;
            }
            else if (object.ReferenceEquals(colGroupRibbonButton, _show9GroupColumnOLButton))
            {
                toGroupLevel = 9;
            }
            else
            {
                // Any other result, including null, falls back to level 1.
                toGroupLevel = 1;
            }

            // The column path passes xlByColumns both to pick the TM-narrowed range and to tell
            // ShowOutline which axis to act on. For example, clicking "グループ4の列まで表示" sends level 4.
            OLPickupProc.ShowOutline(this.GetSelectionRange(Excel.XlSearchOrder.xlByColumns), Excel.XlSearchOrder.xlByColumns, toGroupLevel);
        }



        // アウトラインの行グループを表示
        private void showOutlineRowSplitButton_Click(object sender, RibbonControlEventArgs e)
        {
            // Same lookup as the column handler, using the row split button and row buttons.
            RibbonButton rowGroupRibbonButton = OLRibbonView.SplitButton_Click(this._showOutlineRowSplBtn, sender);

            IntPtr hWnd = new IntPtr(Globals.ThisAddIn.Application.Hwnd);
            int toGroupLevel;
            // Matching is by reference, for example _show7GroupRowOLButton gives level 7.
            if (object.ReferenceEquals(rowGroupRibbonButton, _show1GroupRowOLButton))
            {
                toGroupLevel = 1;
            }
            else if (object.ReferenceEquals(rowGroupRibbonButton, _show2GroupRowOLButton))
            {
                toGroupLevel = 2;
            }
            else if (object.ReferenceEquals(rowGroupRibbonButton, _show3GroupRowOLButton))
            {
                toGroupLevel = 3;
            }
            else if (object.ReferenceEquals(rowGroupRibbonButton, _show4GroupRowOLButton))
            {
                toGroupLevel = 4;
            }
            else if (object.ReferenceEquals(rowGroupRibbonButton, _show5GroupRowOLButton))
            {
                toGroupLevel = 5;
            }
            else if (object.ReferenceEquals(rowGroupRibbonButton, _show6GroupRowOLButton))
            {
                toGroupLevel = 6;
            }
            else if (object.ReferenceEquals(rowGroupRibbonButton, _show7GroupRowOLButton))
            {
                toGroupLevel = 7;
            }
            else if (object.ReferenceEquals(rowGroupRibbonButton, _show8GroupRowOLButton))
            {
                toGroupLevel = 8;
            }
            else if (object.ReferenceEquals(rowGroupRibbonButton, _show9GroupRowOLButton))
            {
                toGroupLevel = 9;
            }
            else
            {
                // Unmatched results, including null, show level 1.
                toGroupLevel = 1;
            }

            // Rows pass xlByRows, so GetSelectionRange returns the plain Excel selection with no
            // TM column check.
            OLPickupProc.ShowOutline(this.GetSelectionRange(Excel.XlSearchOrder.xlByRows), Excel.XlSearchOrder.xlByRows, toGroupLevel);
        }
    }
}
