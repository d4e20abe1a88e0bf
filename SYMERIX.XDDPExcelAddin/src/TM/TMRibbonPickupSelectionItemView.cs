/*
 * Keeps a ribbon drop-down in step with a list of pickup range items and rebuilds both when the
 * active sheet changes. InitializeComponent hooks the selection event and fills the list with two
 * fixed entries. On each sheet change, the list is either read from a table on the sheet or reset
 * to the fixed entries, and then CreateDropDown redraws the drop-down from it. SelectRangeItem
 * looks up the list at the drop-down's selected index, so both must keep the same order. When the
 * sheet has a named cell, the chosen index is read from that cell on rebuild and, if a setting
 * allows, written back to it on each selection change.
 */
using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;


namespace SYMERIX.XDDPExcelAddin.TM
{
    /// <summary>
    /// ピックアップ項目分類ファイル用簡易版リボンPartView
    /// </summary>
    public class TMRibbonPickupSelectionItemView : ITMRibbonPartView
    {

        /// <summary>
        /// リボン上に表示されているピックアップ項目分類ファイル用簡易版コンボボックス
        /// </summary>
        private Microsoft.Office.Tools.Ribbon.RibbonDropDown _selectItemDropDown;
        /// <summary>
        /// After any rebuild the list starts with the two fixed entries, followed by any rows read
        /// from the sheet table.
        /// </summary>
        private List<TMPickupSelectRangeItem> _selectionList = new List<TMPickupSelectRangeItem>();
        /// <summary>
        /// Cell found on the active sheet. When it is null, the drop-down falls back to index 0 and
        /// selection changes are not saved.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range _tmNameRange;

        /// <summary>
        /// ピックアップ項目分類ファイル用簡易版コンボボックスの初期化
        /// </summary>
        /// <param name="ribbon"></param>
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            // リボン上のピックアップ項目分類ファイル用簡易版コンボボックスを取得します。
            _selectItemDropDown = ribbon.tmSelectItemDropDown;
            _selectItemDropDown.SelectionChanged += dropdown_SelectionChanged;
            _selectItemDropDown.Label = "";
            InitSelectItem();
            CreateDropDown();
        }
        public void Dispose()
        {
            // Empties the drop-down and unhooks the event before disposing the list items, so no
            // handler runs against disposed items.
            _selectItemDropDown.Items.Clear();
            _selectItemDropDown.SelectionChanged -= dropdown_SelectionChanged;
            foreach (TMPickupSelectRangeItem item in _selectionList)
            {
                item.Dispose();
            }
            _selectionList.Clear();
        }

        /// <summary>
        /// リボンにシートアクティブ時の更新を行う。
        /// </summary>
        /// <param name="sender">送信元インスタンス</param>
        /// <param name="e">イベントデータ</param>
        public void UpdateChangeTMSheetEventHandler(object sender, EventArgs e)
        {
            if (sender is TMRibbonView)
            {
                // The out parameter replaces _tmNameRange on every sheet change, so a cell from
                // the previous sheet is not kept.
                if (TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.SELECTTABLE, out _tmNameRange))
                {
                    CreateSelectItem();
                }
                else
                {
                    InitSelectItem();
                }
                // Runs in both branches so the drop-down always matches the rebuilt list.
                CreateDropDown();
            }
        }

        /// <summary>
        /// リボンにセル更新時の更新を行う。
        /// </summary>
        /// <param name="sender">送信元インスタンス</param>
        /// <param name="e">イベントデータ</param>
        public void UpdateChangeTMCellEventHandler(object sender, EventArgs e) {}

        /// <summary>
        /// 現在選択されているピックアップ範囲を取得します。
        /// </summary>
        public TMPickupSelectRangeItem SelectRangeItem
        {
            // A drop-down position maps straight to a list position.
            get { return _selectionList[_selectItemDropDown.SelectedItemIndex]; }
        }

        /// <summary>
        /// ピックアップ項目分類ファイル用簡易版コンボボックスの選択項目が変わった時の挙動を制御します。
        /// </summary>
        private void dropdown_SelectionChanged(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // The index is stored only when a target cell exists and the setting is on.
            if ((_tmNameRange != null) && Properties.Settings.Default.ENV_SETTING_TMSELECT_SAVEINDEX)
            {
                _tmNameRange.Value2 = _selectItemDropDown.SelectedItemIndex;
            }
        }

        /// <summary>
        /// ピックアップ項目分類ファイル用簡易版コンボボックスを作成します。
        /// </summary>
        private void CreateDropDown()
        {
            _selectItemDropDown.Items.Clear();
            foreach (TMPickupSelectRangeItem item in _selectionList)
            {
                var l_RibbonItem = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();

                if (l_RibbonItem != null)
                {
                    string tipHeader;
                    string tipMessage;
                    l_RibbonItem.Label = RibbonProc.GetRibbonLabelAndTip(item.Name, out tipHeader, out tipMessage);
                    l_RibbonItem.ScreenTip = tipHeader;
                    l_RibbonItem.SuperTip = tipMessage;
                    _selectItemDropDown.Items.Add(l_RibbonItem);
                }
            }
            // A stored index is used only if it parses and is in range. For example, with 4 items,
            // a cell showing "3" selects 3, while "5", "abc" or an empty cell selects 0.
            if (_tmNameRange == null)
            {
                _selectItemDropDown.SelectedItemIndex = 0;
            }
            else
            {
                int index = 0;
                // Text is the cell's displayed text, so the index is parsed from what the cell
                // shows.
                string selStr = _tmNameRange.Text;
                if (!string.IsNullOrEmpty(selStr))
                {
                    int lv;
                    if (int.TryParse(selStr, out lv) && (lv >= 0) && (lv < _selectItemDropDown.Items.Count))
                    {
                        index = lv;
                    }
                }
                _selectItemDropDown.SelectedItemIndex = index;
            }
        }

        /// <summary>
        /// ピックアップ項目分類ファイル用簡易版の選択肢一覧を初期化します。
        /// </summary>
        private void InitSelectItem()
        {
            foreach (TMPickupSelectRangeItem item in _selectionList)
            {
                item.Dispose();
            }
            _selectionList.Clear();
            // The selection entry is always index 0 and the all entry index 1, so saved indexes 0
            // and 1 always mean these two.
            _selectionList.Add(new TMPickupSelectRangeItem(TMPickupSelectRangeItemType.TMSELECTION, Properties.Resources.TMPICKUPSELECTITEM_SELECT));
            _selectionList.Add(new TMPickupSelectRangeItem(TMPickupSelectRangeItemType.TMALL, Properties.Resources.TMPICKUPSELECTITEM_ALLTM));
        }

        /// <summary>
        /// 管理表シートにテーブルがあった場合、コンボボックスの選択肢一覧へ追加を行います。
        /// </summary>
        private void CreateSelectItem()
        {
            InitSelectItem();
            if(_tmNameRange == null){
                return;
            }
            Excel.Range tmNameTbl = _tmNameRange.CurrentRegion;
            if (tmNameTbl == null)
            {
                return;
            }
            // Column 2 holds the range formula and column 3 holds the label.
            if (tmNameTbl.Columns.Count < 3)
            {
                // 選択肢の列は3列目
                return;
            }
            // r counts rows within the table and starts two rows below the named cell's own table
            // row. For example, if the table starts at sheet row 5 and the cell is at row 6, r
            // starts at 3, which is sheet row 7.
            for (int r = _tmNameRange.Row - tmNameTbl.Row + 2; r <= tmNameTbl.Rows.Count; r++)
            {
                Excel.Range rangeCell = tmNameTbl.Cells[r, 2];
                Excel.Range labelCell = tmNameTbl.Cells[r, 3];
                if (!string.IsNullOrEmpty(Convert.ToString(labelCell.Value2)))
                {
                    TMPickupSelectRangeItem item = new TMPickupSelectRangeItem(TMPickupSelectRangeItemType.TMSELECTION, Convert.ToString(labelCell.Value2));
                    // Rows whose formula SetSelectionRange rejects are not added to the list.
                    if (item.SetSelectionRange(rangeCell.Formula))
                    {
                        _selectionList.Add(item);
                    }
                }
            }
        }
    }
}
