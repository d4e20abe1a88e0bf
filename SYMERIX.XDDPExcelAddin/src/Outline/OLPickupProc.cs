/*
 * Expands and collapses Excel worksheet outlines along rows or columns, as chosen by the
 * XlSearchOrder argument: xlByRows works on rows and any other value works on columns.
 * ShowParentOutline walks back from a single selected row or column to the nearest summary line of
 * a lower outline level and unhides it. ShowOutline sorts each selected line into a show set or a
 * hide set against a target level and applies both at once. It hands a single-line selection to
 * ShowOutlineGroup, which scans outward in both directions with GetOutlineRange until level-1
 * lines bound the group. The show and hide ranges are passed by ref so successive scans merge into
 * them, and both bulk operations suspend recalculation and screen updates while visibility
 * changes.
 */
using System;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.Outline
{
    /// <summary>
    /// OLPickupの処理を行うクラス
    /// </summary>
    public class OLPickupProc
    {
        /// <summary>
        /// アウトライン方向を取得
        /// </summary>
        /// <param name="searchOrder">検索方向</param>
        /// <returns>アウトライン方向</returns>
        public static int GetOutlineDirection(Excel.XlSearchOrder searchOrder)
        {
            // The search order is ignored and the result is always 1, so callers treat forward as
            // the next row or column (down or right) and negate it to go back.
            return 1;
        }

        /// <summary>
        /// 親のアウトラインを展開
        /// </summary>
        /// <param name="selRange">選択範囲</param>
        /// <param name="searchOrder">検索方向</param>
        /// <param name="moveCursor">カーソルの移動</param>
        /// <returns>結果</returns>
        public static OLParentResultType ShowParentOutline(Excel.Range selRange, Excel.XlSearchOrder searchOrder, bool moveCursor)
        {
            // 複数選択不可
            if (searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                // Only a one-line selection has a single outline level to start from; a wider
                // selection returns ERROR_MULTISELECT without touching the sheet.
                if (selRange.Rows.Count > 1)
                {
                    return OLParentResultType.ERROR_MULTISELECT;
                }
            }
            else
            {
                if (selRange.Columns.Count > 1)
                {
                    return OLParentResultType.ERROR_MULTISELECT;
                }
            }

            // アウトラインレベルを算出する
            int selectLv;
            if (searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                // OutlineLevel is read from the whole row, so a selection of several cells in one
                // row still yields one level.
                selectLv = (int)selRange.EntireRow.OutlineLevel;
                // Level 1 has no parent group, so the line itself is unhidden and SUCCESS_ROOT is
                // returned; the cursor is not moved here even when moveCursor is true.
                if (selectLv == 1)
                {
                    // 最上位の場合はそのまま
                    selRange.EntireRow.Hidden = false;
                    return OLParentResultType.SUCCESS_ROOT;
                }
            }
            else
            {
                selectLv = (int)selRange.EntireColumn.OutlineLevel;
                if (selectLv == 1)
                {
                    // 最上位の場合はそのまま
                    selRange.EntireColumn.Hidden = false;
                    return OLParentResultType.SUCCESS_ROOT;
                }
            }

            int direction = GetOutlineDirection(searchOrder);
            // Negated to -1 so the search moves backwards: up for rows, left for columns.
            direction = direction * -1;

            // 選択範囲から順に処理
            Excel.Range targetRange = selRange;
            if (searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                // 対象見つける
                while (true)
                {
                    // Each pass steps one row back and passes over rows that are not outline
                    // summary rows. The loop ends only at a summary row whose level is below the
                    // starting level. Example: starting at a level-3 row, a level-3 summary row is
                    // skipped and the first level-2 or level-1 summary row above it becomes the
                    // target.
                    targetRange = targetRange.get_Offset(direction);

                    // 空行はスキップ
                    if (targetRange.Rows.Summary)
                    {
                        if ((int)targetRange.EntireRow.OutlineLevel < selectLv)
                        {
                            break;
                        }
                    }
                }

                // 表示
                targetRange.EntireRow.Hidden = false;
            }
            else
            {
                // 対象見つける
                while (true)
                {
                    // Same backward walk as the row case, stepping one column left per pass with
                    // the row offset left at its default.
                    targetRange = targetRange.get_Offset(Type.Missing, direction);

                    // 空行はスキップ
                    if (targetRange.Columns.Summary)
                    {
                        if ((int)targetRange.EntireColumn.OutlineLevel < selectLv)
                        {
                            break;
                        }
                    }
                }

                // 表示
                targetRange.EntireColumn.Hidden = false;
            }

            // カーソル移動
            if (moveCursor)
            {
                // Selection happens after unhiding, so the target line is visible when it receives
                // the cursor.
                targetRange.Select();
            }

            targetRange = null;

            return OLParentResultType.SUCCESS;
        }

        /// <summary>
        /// アウトラインを展開
        /// </summary>
        /// <param name="selRange">選択範囲</param>
        /// <param name="searchOrder">検索方向</param>
        /// <param name="showOutlineLevel">ソートアウトラインレベル</param>
        /// <returns>結果</returns>
        public static OLShowResultType ShowOutline(Excel.Range selRange, Excel.XlSearchOrder searchOrder, int showOutlineLevel)
        {
            // 単一行の場合
            if (searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                // A single line is expanded as a whole group through ShowOutlineGroup; only
                // multi-line selections are filtered line by line below.
                if (selRange.Rows.Count == 1)
                {
                    return ShowOutlineGroup(selRange, searchOrder, showOutlineLevel);
                }
            }
            else
            {
                if (selRange.Columns.Count == 1)
                {
                    return ShowOutlineGroup(selRange, searchOrder, showOutlineLevel);
                }
            }

            Excel.Range showRange = null;
            Excel.Range hideRange = null;

            // 展開、隠蔽範囲を絞る
            if (searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                // Each selected row is compared with showOutlineLevel. Hidden rows at or above
                // that level go into showRange, visible deeper rows go into hideRange, and rows
                // already in the wanted state are left out. Example with showOutlineLevel 2: a
                // hidden level-2 row is shown, a visible level-3 row is hidden, and a visible
                // level-1 row is untouched.
                foreach (Excel.Range item in selRange.Rows)
                {
                    if (item.OutlineLevel <= showOutlineLevel)
                    {
                        if (item.Hidden == true)
                        {
                            if (showRange == null)
                            {
                                showRange = item;
                            }
                            else
                            {
                                // Union merges the new line into the accumulated range, so one
                                // Hidden assignment later covers every collected line.
                                showRange = Globals.ThisAddIn.Application.Union(showRange, item);
                            }
                        }
                    }
                    else
                    {
                        if (item.Hidden == false)
                        {
                            if (hideRange == null)
                            {
                                hideRange = item;
                            }
                            else
                            {
                                hideRange = Globals.ThisAddIn.Application.Union(hideRange, item);
                            }
                        }
                    }
                }
            }
            else
            {
                // Column counterpart of the row filter above, with the same rules.
                foreach (Excel.Range item in selRange.Columns)
                {
                    if (item.OutlineLevel <= showOutlineLevel)
                    {
                        if (item.Hidden == true)
                        {
                            if (showRange == null)
                            {
                                showRange = item;
                            }
                            else
                            {
                                showRange = Globals.ThisAddIn.Application.Union(showRange, item);
                            }
                        }
                    }
                    else
                    {
                        if (item.Hidden == false)
                        {
                            if (hideRange == null)
                            {
                                hideRange = item;
                            }
                            else
                            {
                                hideRange = Globals.ThisAddIn.Application.Union(hideRange, item);
                            }
                        }
                    }
                }
            }

            // 処理完了までは再計算及び画面更新しない
            Excel.XlCalculation calState = Excel.XlCalculation.xlCalculationAutomatic;
            // The current calculation mode is saved so the finally block can restore it exactly,
            // whatever it was.
            calState = Globals.ThisAddIn.Application.Calculation;
            Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationManual;
            Globals.ThisAddIn.Application.ScreenUpdating = false;

            // The finally block restores screen updating and the saved calculation mode even if
            // setting Hidden throws.
            try
            {
                // 表示
                if (showRange != null)
                {
                    // EntireRow or EntireColumn widens the collected ranges so that whole lines
                    // change visibility.
                    if (searchOrder == Excel.XlSearchOrder.xlByRows)
                    {
                        showRange.EntireRow.Hidden = false;
                    }
                    else
                    {
                        showRange.EntireColumn.Hidden = false;
                    }
                }

                // 非表示
                if (hideRange != null)
                {
                    if (searchOrder == Excel.XlSearchOrder.xlByRows)
                    {
                        hideRange.EntireRow.Hidden = true;
                    }
                    else
                    {
                        hideRange.EntireColumn.Hidden = true;
                    }
                }
            }
            finally
            {
                Globals.ThisAddIn.Application.ScreenUpdating = true;
                Globals.ThisAddIn.Application.Calculation = calState;
            }

            // SUCCESS is returned even when both ranges stayed null and nothing changed.
            return OLShowResultType.SUCCESS;
        }

        /// <summary>
        /// 単一行・列のアウトラインを展開
        /// </summary>
        /// <param name="selRange">選択範囲</param>
        /// <param name="searchOrder">検索方向</param>
        /// <param name="showOutlineLevel">ソートアウトラインレベル</param>
        /// <returns>結果</returns>
        public static OLShowResultType ShowOutlineGroup(Excel.Range selRange, Excel.XlSearchOrder searchOrder, int showOutlineLevel)
        {
            Excel.Range showRange = null;
            Excel.Range hideRange = null;

            int direction = GetOutlineDirection(searchOrder);

            if (searchOrder == Excel.XlSearchOrder.xlByRows)
            {
                // baseCell is the selection itself, taken as rows; its outline level decides where
                // the forward scan starts.
                Excel.Range baseCell = selRange.Rows;

                Excel.Range startRange;
                // A level-1 line is the boundary GetOutlineRange stops at, so the forward scan
                // starts on the next line to reach the group after it, and the backward scan from
                // that same line stops at once. Example: with rows 5 to 9 at levels 1,2,3,3,1 and
                // row 5 selected, the forward scan covers rows 6 to 8.
                if (baseCell.OutlineLevel <= 1)
                {
                    startRange = baseCell.get_Offset(direction);
                }
                else
                {
                    startRange = baseCell;
                }
                // 展開及び隠蔽プロシージャ
                GetOutlineRange(direction, Type.Missing,
                                showOutlineLevel, startRange, ref showRange, ref hideRange);
                // When baseCell is deeper than level 1, both scans include it, so it is examined
                // twice and the results are merged by Union. Example with rows 5 to 9 at levels
                // 1,2,3,3,1, row 7 selected and showOutlineLevel 2: forward covers rows 7 and 8,
                // backward covers rows 7 and 6. Rows 7 and 8 are hidden if visible, and row 6 is
                // shown if hidden.
                GetOutlineRange(direction * -1, Type.Missing,
                                showOutlineLevel, baseCell, ref showRange, ref hideRange);
            }
            else
            {
                // Column version of the row logic above, with the step passed as the column
                // argument and Type.Missing for rows.
                Excel.Range baseCell = selRange.Columns;

                Excel.Range startRange;
                if (baseCell.OutlineLevel <= 1)
                {
                    startRange = baseCell.get_Offset(Type.Missing, direction);
                }
                else
                {
                    startRange = baseCell;
                }
                // 展開及び隠蔽プロシージャ
                GetOutlineRange(Type.Missing, direction,
                                showOutlineLevel, startRange, ref showRange, ref hideRange);
                GetOutlineRange(Type.Missing, direction * -1,
                                showOutlineLevel, baseCell, ref showRange, ref hideRange);
            }

            // 処理完了までは再計算及び画面更新しない
            Excel.XlCalculation calState = Excel.XlCalculation.xlCalculationAutomatic;
            calState = Globals.ThisAddIn.Application.Calculation;
            Globals.ThisAddIn.Application.Calculation = Excel.XlCalculation.xlCalculationManual;
            Globals.ThisAddIn.Application.ScreenUpdating = false;

            try
            {
                // 表示
                if (showRange != null)
                {
                    if (searchOrder == Excel.XlSearchOrder.xlByRows)
                    {
                        showRange.EntireRow.Hidden = false;
                    }
                    else
                    {
                        showRange.EntireColumn.Hidden = false;
                    }
                }

                // 非表示
                if (hideRange != null)
                {
                    if (searchOrder == Excel.XlSearchOrder.xlByRows)
                    {
                        hideRange.EntireRow.Hidden = true;
                    }
                    else
                    {
                        hideRange.EntireColumn.Hidden = true;
                    }
                }
            }
            finally
            {
                Globals.ThisAddIn.Application.ScreenUpdating = true;
                Globals.ThisAddIn.Application.Calculation = calState;
            }

            return OLShowResultType.SUCCESS;
        }
        
        /// <summary>
        /// アウトラインのグループ範囲を取得する
        /// </summary>
        /// <param name="rowOffset">Rowオフセット値</param>
        /// <param name="columnOffset">Columnオフセット値</param>
        /// <param name="showOutlineLevel">表示アウトラインレベル</param>
        /// <param name="offsetRange">探索開始セル</param>
        /// <param name="showRange">表示セル</param>
        /// <param name="hideRange">非表示セル</param>
        public static void GetOutlineRange(
            object rowOffset, object columnOffset, int showOutlineLevel,
            Microsoft.Office.Interop.Excel.Range offsetRange,
            ref Microsoft.Office.Interop.Excel.Range showRange,
            ref Microsoft.Office.Interop.Excel.Range hideRange)
        {
            // 同一アウトラインレベル,親アウトラインレベルまで探索
            while (true)
            {
                // The loop exits only on reaching a level-1 line, so each scan ends on a line
                // outside the group, and that line is never collected.
                int outlineLv = (int)offsetRange.OutlineLevel;

                // A showOutlineLevel of 1 or less sends every line deeper than 1 to the hide
                // branch, collapsing the whole group.
                if (outlineLv <= 1)
                {
                    // 最上位の場合終了
                    break;
                }
                else if (outlineLv <= showOutlineLevel)
                {
                    // ソートアウトラインレベル以下
                    // 非表示は処理対象
                    if (offsetRange.Hidden == true)
                    {
                        // showRange arrives holding the caller's value, so lines found in an
                        // earlier call are kept and new ones are added to them.
                        if (showRange == null)
                        {
                            showRange = offsetRange;
                        }
                        else
                        {
                            showRange = Globals.ThisAddIn.Application.Union(showRange, offsetRange);
                        }
                    }
                }
                else
                {
                    // ソートアウトラインレベル以上
                    // 表示は処理対象
                    if (offsetRange.Hidden == false)
                    {
                        // Lines deeper than showOutlineLevel are collected only while visible, so
                        // lines that are already hidden add nothing to the hide set.
                        if (hideRange == null)
                        {
                            hideRange = offsetRange;
                        }
                        else
                        {
                            hideRange = Globals.ThisAddIn.Application.Union(hideRange, offsetRange);
                        }
                    }
                }

                // rowOffset and columnOffset are typed as object so that Type.Missing can leave
                // one axis at Offset's default while the other moves by the given step.
                offsetRange = offsetRange.get_Offset(rowOffset, columnOffset);
            }
        }
    }
}
