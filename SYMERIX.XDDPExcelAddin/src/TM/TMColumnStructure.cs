/*
 * Writes a parsed class structure into an Excel sheet as a row of columns: one column for each
 * module, namespace, class, attribute, operation or placeholder, on the row marked by the TM named
 * range. GetInsertCell finds that row and the insertion column. CheckTMInsertNum counts the
 * columns needed and refuses any count that would come within 30 columns of the sheet's edge.
 * InsertStructure then copies the column left of the insertion point and inserts copies of it, and
 * the names are written into that copied block. Names and GUIDs are built in in-memory arrays and
 * written back in one assignment, while cells needing the same decoration are merged into ranges
 * per kind in _fontGroupRange and formatted afterwards. Each step can report through an optional
 * BackgroundWorker with a running step counter and stops when cancellation is pending; columns
 * that could not be written are collected in ErrorColumnIndexList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using SYMERIX.XDDPExcelAddin.Properties;
using Excel = Microsoft.Office.Interop.Excel;

namespace SYMERIX.XDDPExcelAddin.TM
{
	public class TMColumnStructure : IDisposable
	{
		#region 定数
		/// <summary>
		/// 最終列から何列分、挿入列作成を制限するかの数
		/// </summary>
		public static readonly int _MAX_COLUMNS_MARGIN = 30;
		/// <summary>
		/// 挿入状況配列の挿入総列数インデックス
		/// </summary>
		static readonly short _INDEX_INSERTTOTALNUM = 5;
		/// <summary>
		/// 抽象状況配列のインデックス
		/// </summary>
		static readonly short _INDEX_ABSTRACT = 5;
		/// <summary>
		/// 静的状況配列のインデックス
		/// </summary>
		static readonly short _INDEX_STATIC = 6;
		/// <summary>
		/// ステレオタイプ書式
		/// </summary>
		static readonly string _NAME_STEREOTYPE_FORMAT = "<{0}>";

		/// <summary>
		/// TMシート名称
		/// </summary>
		static readonly string _TMSHEET_NAME = "TM";
		/// <summary>
		/// GUIDシート名称
		/// </summary>
		static readonly string _TMGUIDSHEET_NAME = "GUID";
		/// <summary>
		/// View選択用シート名称
		/// </summary>
		static readonly string _TMSELECTTABLE_NAME = "SELECTTABLE";
		/// <summary>
		/// Reference選択用シート名称
		/// </summary>
		static readonly string _TMREF_NAME = "REF";
		/// <summary>
		/// TM出力情報とSomeの検索条件配置シート名称
		/// </summary>
		static readonly string _TMSEARCHCONDITONTABLE_NAME = "SEARCHCONDITIONTABLE";
		/// <summary>
		/// TM用のモデルプロジェクト対応セル
		/// </summary>
		static readonly string _TMMODELPROJECT_NAME = "MIXDDPTMLINK";
		/// <summary>
		/// TM用のソースコメント-Some対応セル
		/// </summary>
		static readonly string _TMSRCSOMELINKTABLE_NAME = "MIXDDPSOMELINKTABLE";
		/// <summary>
		/// TMのExcelRange定義名
		/// </summary>
		static readonly string _TMRANGE_NAME = "MIXDDPTMRANGE";
		/// <summary>
		/// アウトライングループ化レベル配列
		/// </summary>
		static readonly Int16[] _outlineLevel = new Int16[] { 1, 2, 3, 4, 4 };
		#endregion

		#region メンバー
		/// <summary>
		/// TM書込み準備となるセル
		/// </summary>
		Microsoft.Office.Interop.Excel.Range _tmCell;
		/// <summary>
		/// 挿入セルの左上の起点となるセル
		/// </summary>
		Microsoft.Office.Interop.Excel.Range _insertCell;
		/// <summary>
		/// 原点列の設定
		/// </summary>
		TMColumnSettingItem _initColumnSetting;
		/// <summary>
		/// _fontGroupRange配列：フォントが同じグループのRangeを入れる
		/// </summary>
		Microsoft.Office.Interop.Excel.Range[] _fontGroupRange = new Microsoft.Office.Interop.Excel.Range[(int)TMColumnSettingActivateEnum.TMSETTINGLIST_NUM+2];
		/// <summary>
		/// 挿入設定セル
		/// </summary>
		Microsoft.Office.Interop.Excel.Range _setNodeCell;
		/// <summary>
		/// 挿入設定セルの値
		/// </summary>
		object[,] _setNodeNameAry;
		/// <summary>
		/// 挿入設定GUIDセル
		/// </summary>
		Microsoft.Office.Interop.Excel.Range _setGUIDCell;
		/// <summary>
		/// 挿入設定GUIDセルの値
		/// </summary>
		object[,] _setGUIDNameAry;
		/// <summary>
		/// 解析した構造データ
		/// </summary>
		SYMERIX.ClassStructure.Structure _structureData;
		/// <summary>
		/// 挿入列情報配列
		/// </summary>
		int[] _insertNumAry = new int[(int)TMColumnSettingActivateEnum.TMSETTINGLIST_NUM + 1];
		/// <summary>
		/// 挿入列の種別ごとの列数：挿入警告機能で利用する
		/// </summary>
		long[] _countNodeNumAry = new long[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_NUM_ID];
		/// <summary>
		/// 挿入する列の数
		/// </summary>
		long _countNode;
		/// <summary>
		/// BackgroundWorkerから処理の状態
		/// </summary>
		TMColumnInsertState _tmcolumnInsertState;
		/// <summary>
		/// 進捗状況を伝えるBackgroundWorker
		/// </summary>
		System.ComponentModel.BackgroundWorker _backgroundWorker;
		/// <summary>
		/// エラーが起こったインデックスのリスト
		/// </summary>
		List<long> _errorColumnIndexList = new List<long>();
		/// <summary>
		/// プロセスのためのインデックス
		/// </summary>
		int _insertProcessIndex = 1;
		/// <summary>
		/// 処理中の文字飾りグループのインデックス
		/// </summary>
		public int _doingFontGroupRange;
		/// <summary>
		/// 処理中の文字飾りグループのセル数
		/// </summary>
		public int _doingFontGroupRangeNum;
		#endregion

		#region プロパティ
		/// <summary>
		/// 挿入数のバッキングストア
		/// </summary>
		public int[] InsertNumAry
		{
			get
			{
				// The live array is returned, not a copy, so callers see the counts as the
				// Set...Info methods add to them. Its slots are indexed by ClassStructureNodeEnum
				// values.
				return _insertNumAry;
			}
		}
		/// <summary>
		/// ExcelのRangeのバッキングストア
		/// </summary>
		public Microsoft.Office.Interop.Excel.Range InsertCell
		{
			get
			{
				// Null until GetInsertCell succeeds; after that, the cell on the TM row in the
				// column where the new columns start.
				return _insertCell;
			}
		}
		/// <summary>
		/// BackgroundWorkerから処理の状態のゲッター
		/// </summary>
		public TMColumnInsertState TmcolumnInsertState
		{
			get
			{
				// Holds the last state passed to BackgroundWorkerReportProgressAndCheckCancell;
				// since ReportProgress receives this object as its user state, a progress handler
				// can read which step is running.
				return _tmcolumnInsertState;
			}
		}
		/// <summary>
		/// CountNodeのバッキングストア
		/// </summary>
		public long CountNode
		{
			get
			{
				// Zero until CheckTMInsertNum runs; while it is zero, InsertStructure does nothing
				// to the sheet.
				return _countNode;
			}
		}
		/// <summary>
		/// エラーが起こった列のインデックスリスト
		/// </summary>
		public List<long> ErrorColumnIndexList
		{
			get
			{
				// Holds 0 when SetStructureInfo had no structure, otherwise 1-based column indices
				// past the inserted block; one index can appear twice when both its name and its
				// GUID overflow.
				return _errorColumnIndexList;
			}
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// 静的コンストラクタ：名称を設定から取得する
		/// </summary>
		static TMColumnStructure()
		{
			// The field initializers only give defaults; this static constructor runs after them
			// and replaces every name with the value from Settings.Default before any method reads
			// it.
			_TMSHEET_NAME = Settings.Default.ENV_SETTING_TMNAME;
			_TMGUIDSHEET_NAME = Settings.Default.ENV_SETTING_LINK_CELLNAME;
			_TMSELECTTABLE_NAME = Settings.Default.ENV_SETTING_TMSELECTTABLENAME;
			_TMREF_NAME = Settings.Default.ENV_SETTING_REF_CELLNAME;
			_TMSEARCHCONDITONTABLE_NAME = Settings.Default.ENV_SETTING_TMSEARCHCONDITONTABLENAME;
			_TMMODELPROJECT_NAME = Settings.Default.ENV_SETTING_LINK_PROJECTCELLNAME;
			_TMSRCSOMELINKTABLE_NAME = Settings.Default.ENV_SETTING_LINK_SOMEPROJECT_CELLNAME;
			_TMRANGE_NAME = Settings.Default.ENV_SETTING_TMRANGENAME;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="backgroundWorker">進捗を表すためのバックグランドワーカー</param>
		public TMColumnStructure(BackgroundWorker backgroundWorker)
		{
			// The worker may be null; then no progress is reported and cancellation is never seen.
			_backgroundWorker = backgroundWorker;
			if (_backgroundWorker != null)
			{
				// Step 1 is reported here, so later steps start at 2. The value passed is a
				// running step number rather than a percentage, and ReportProgress throws unless
				// the worker has WorkerReportsProgress enabled.
				_backgroundWorker.ReportProgress(_insertProcessIndex, this);
				_insertProcessIndex++;
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Only drops this object's references to Excel ranges, the cached value arrays and the
		/// font groups; _structureData, the worker and the counters are kept.
		/// </summary>
		public void Dispose()
		{
			// ExcelのRange
			_tmCell = null;
			_insertCell = null;
			_setNodeCell = null;
			_setNodeNameAry = null;
			_setGUIDCell = null;
			_setGUIDNameAry = null;
			for (int i = 0; i < _fontGroupRange.Length; i++)
			{
				_fontGroupRange[i] = null;
			}
		}
		#endregion

		#region パブリック
		/// <summary>
		///  解析した構造データからExcelに書き込む
		/// </summary>
		/// <param name="st">構造データ</param>
		public bool InsertStructure(SYMERIX.ClassStructure.Structure st)
		{
			//中止ならば保存を中断
			if (_backgroundWorker != null && _backgroundWorker.CancellationPending)
			{
				// A cancellation here leaves the sheet untouched.
				return false;
			}

			_structureData = st;
			//挿入数が0
			if (_countNode == 0)
			{
				// When nothing was counted, because CheckTMInsertNum was not run or counted zero,
				// there are no columns to insert, and this still counts as success.
				return true;
			}
			// Runs on the caller's thread; columns it could not fill show up in
			// ErrorColumnIndexList while the result stays true.
			InsertStructureThread();
			return true;
		}

		public bool GetInsertCell()
		{
			//操作アクティブシートチェック
			if (!IsActiveSheetEnable(TMNAME_TYPE.TM))
			{
				// The TM named range must exist and lie on the active sheet; on success _tmCell
				// and _insertCell are set, and CheckTMInsertNum and InsertStructure both depend on
				// them.
				return false;
			}
			_tmCell = Globals.ThisAddIn.Application.Range[_TMSHEET_NAME];
			Excel.Range insertCell;
			//選択列に挿入
            if (Settings.Default.ENV_SETTING_SELCOLINS)
			{
				//TM書込み行で現在選択中のセルの列
				insertCell = _tmCell.Worksheet.Cells[_tmCell.Row, Globals.ThisAddIn.Application.ActiveCell.Column];
			}
			else
			{
				//TM書込みの一列右
				insertCell = _tmCell.Worksheet.Cells[_tmCell.Row, _tmCell.Column + 1];
			}
			// For example, with TM at C5 and selection-column mode off, the insert cell is D5;
			// with the mode on and the active cell in H20, it is H5.
			_insertCell = insertCell;
			return true;
		}
		#endregion

		#region プライベート
		/// <summary>
		///  解析した構造データから挿入数まで計算する
		/// </summary>
		/// <param name="st">構造データ</param>
		/// <returns>計算の成否</returns>
		public bool CheckTMInsertNum(SYMERIX.ClassStructure.Structure st, out List<int> insertMAXLmitErrorDataLis)
		{
			// The out list stays null on every failure except the column-limit check, so callers
			// can tell the two kinds of failure apart.
			insertMAXLmitErrorDataLis = null;
			//列挿入情報がnull
			if (_tmCell == null || st == null)
			{
				return false;
			}
			//挿入数計算フラグ設定
			SYMERIX.ClassStructure.Attribute._Countable = Settings.Default.ENV_SETTING_LOADATTR;
			SYMERIX.ClassStructure.Operation._Countable = Settings.Default.ENV_SETTING_LOADOP;
			SYMERIX.ClassStructure.Class._CountableStructNewOperation = Settings.Default.ENV_SETTING_ADDNEWCOL_STRUCT_OP;
			SYMERIX.ClassStructure.Class._CountableExist = Settings.Default.ENV_SETTING_CHECKANDINSERTEXISTCOLUMN;
			// Also fills _countNodeNumAry with counts per kind, which
			// SetStructureColumnDefalutFormat uses to pick the dominant style.
			_countNode = st.CountNode(Settings.Default.ENV_SETTING_ADDNEWCOL, _countNodeNumAry);
			//TMがあるシートの使用列数と挿入数がシートの列数上限を超えないか
			int lastColumn = _tmCell.Worksheet.UsedRange.Columns.Count;
			// This is the total number of columns the sheet allows; lastColumn above is only the
			// width of the used range.
			int columns = _tmCell.Worksheet.Cells.Columns.Count;
			// Worked example: a sheet of 16384 columns, a used width of 100 and 16300 needed
			// columns give 16354 < 16400, so the insert is refused.
			if (columns - _MAX_COLUMNS_MARGIN < lastColumn + _countNode)
			{
				// The list holds, in order, the allowed limit, the number of columns to insert and
				// the projected width: 16354, 16300 and 16400 in the example above.
				insertMAXLmitErrorDataLis = new List<int>();
				insertMAXLmitErrorDataLis.Add(columns - _MAX_COLUMNS_MARGIN);
				insertMAXLmitErrorDataLis.Add((int)_countNode);
				insertMAXLmitErrorDataLis.Add(lastColumn + (int)_countNode);
				return false;
			}
			return true;
		}
		/// <summary>
		/// TMを変更する場合、TMを複製
		/// </summary>
		public bool CopyTMInsertWorkSheet()
		{
			//挿入列セルが初期化されていない
			if (_insertCell == null)
			{
				// GetInsertCell must have succeeded first.
				return false;
			}
			//中止ならば保存を中断
			if (_backgroundWorker != null && _backgroundWorker.CancellationPending)
			{
				return false;
			}
			//TMを複製
            if (Settings.Default.ENV_SETTING_SHEETBACKUP)
            {
                // Passing the sheet as the After argument places the copy right after it, while
                // the original, which _insertCell points to, is the one that gets edited.
                _insertCell.Worksheet.Copy(Type.Missing, _insertCell.Worksheet);
                // Copying makes the new sheet active; reactivating the original keeps the later
                // IsActiveSheetEnable checks, such as the GUID lookup, pointed at the edited
                // sheet.
                _insertCell.Worksheet.Activate();
            }
			return true;
		}

		/// <summary>
		/// 挿入列を用意し、構造データを書き込む
		/// </summary>
		void InsertStructureThread()
		{
			//挿入元の列
			_setNodeCell = _insertCell.Offset[0, -1];
			//GUID行があれば挿入元の列との交差セル
			if (IsActiveSheetEnable(TMNAME_TYPE.GUID, out _setGUIDCell))
			{
				// The GUID named range only marks a row, and it is found only when it lies on the
				// active sheet; crossing that row with the source column gives the single cell
				// that heads the GUID block.
				_setGUIDCell = Globals.ThisAddIn.Application.Intersect(_insertCell.Offset[0, -1].EntireColumn, _setGUIDCell.EntireRow);
			}
			//挿入元の列を複製して挿入
			_setNodeCell.EntireColumn.Copy();
			// Only _countNode - 1 copies are inserted because the source column itself becomes the
			// first column of the block. Example: _countNode 4 with source C gives new columns
			// D:F, and the block C:F holds 4 columns.
			_setNodeCell.EntireColumn.Offset[0, 1].Resize[Type.Missing, (int)_countNode - 1].Insert();
			_setNodeCell = _setNodeCell.Resize[Type.Missing, (int)_countNode];
			// Reading Value from a multi-cell range yields a 1-based object[row, column] array,
			// which is why column indices start at 1 and the row is always 1.
			_setNodeNameAry = (object[,])_setNodeCell.Value;
			// GUID writing is skipped when the sheet has no GUID row, leaving _setGUIDNameAry
			// null.
			if (_setGUIDCell != null)
			{
				_setGUIDCell = _setGUIDCell.Resize[Type.Missing, (int)_countNode];
				_setGUIDNameAry = (object[,])_setGUIDCell.Value;
			}
			// Cancelling at the OUTLINE step leaves the inserted copies holding the source
			// column's content.
			if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_OUTLINE))
			{
				return;
			}
			// All names, GUIDs and group ranges are gathered in memory first; the sheet receives
			// the values only in ConfigureNameAndFontGroupRange.
			if (SetStructureInfo())
			{
				ConfigureNameAndFontGroupRange();
				return;
			}
			// A 0 entry marks that no structure data was available; real column indices start at
			// 1, so it cannot be mistaken for a column.
			_errorColumnIndexList.Add(0);
		}

		/// <summary>
		/// 挿入元の列を用意する（挿入元の列に書式を記入する）
		/// </summary>
		public bool MakeStructureColumn()
		{
			// Reports the COLUMN step before formatting; a useful style choice needs the counts
			// from CheckTMInsertNum, otherwise kind 0 is used.
			if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_COLUMN))
			{
				return false;
			}
			return SetStructureColumnDefalutFormat();
		}

		/// <summary>
		/// 最も多い挿入列種別の書式で一度記入し、原点設定を取り直す
		/// </summary>
		bool SetStructureColumnDefalutFormat()
		{
		    // _countNodeNumAry is allocated together with the object, so only a missing insert
		    // cell stops here.
		    if (_countNodeNumAry == null || _insertCell == null)
			{
				return false;
			}
			//数が最大の挿入列パターン見つける
			long count = 0;
			// Ties keep the earliest kind because the comparison is strict, and when every count
			// is zero kind 0 is used. Example: counts {1, 2, 5, 12, 30} select index 4.
			int enableTMSettingListIndex = 0;
			for (int i = 0; i < _countNodeNumAry.Length; i++)
			{
				if (count < _countNodeNumAry[i])
				{
					count = _countNodeNumAry[i];
					enableTMSettingListIndex = i;
				}
			}
			//そこから数文TM記入実行
			Excel.Range tmpCell = _insertCell.Offset[0, -1];
			// The first capture records the source cell's current look, so SetFontRange changes
			// only the properties that differ from it.
			InitSrcCellColumnSettingItem(tmpCell);
			// The inserted columns are copies of this source cell, so giving it the most common
			// kind's style leaves the largest group already correct after copying.
			SetFontRange(enableTMSettingListIndex, tmpCell);

			//戻し
			//TMセルから原点設定へ
			InitSrcCellColumnSettingItem(tmpCell);
			return true;
		}

		/// <summary>
		/// 解析した構造データ情報からExcelのTMへExcel挿入用セルに値記入
		/// </summary>
		/// <returns></returns>
		bool SetStructureInfo()
		{
			if (_structureData == null)
			{
				// This fails only without structure data; an empty module table still succeeds
				// with nothing written.
				return false;
			}

			//モジュール
			long columnIndex = 1;
			// Column 1 is the source column's slot, so the first module overwrites the copied
			// source. Each Set...Info call returns the next free column, passing the index through
			// the whole tree depth first.
			foreach (string key in _structureData.Module.Keys)
			{
				foreach (SYMERIX.ClassStructure.INode moduleNode in _structureData.Module[key])
				{
					columnIndex = SetModuleInfo(moduleNode, columnIndex);
				}
			}
			return true;
		}
		/// <summary>
		/// 名前と文字フォントを設定
		/// </summary>
		void ConfigureNameAndFontGroupRange()
		{
			//名称を固める
			if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_NAME))
			{
				// Cancelling here leaves the inserted copies unchanged, since nothing has been
				// written to the sheet yet.
				return;
			}
			//名称記入
			if (_setNodeNameAry != null)
			{
				// One assignment writes every name of the block, instead of one COM call per cell.
				_setNodeCell.Value = _setNodeNameAry;
			}
			//GUID記録
			if (_setGUIDNameAry != null)
			{
				_setGUIDCell.Value = _setGUIDNameAry;
			}

			//文字フォントを固める
			_doingFontGroupRange = 0;
			// Both branches advance _doingFontGroupRange, so it always equals the array slot of
			// nrf.
			foreach (Excel.Range nrf in _fontGroupRange)
			{
				//中止ならば保存を中断
				if (_backgroundWorker != null && _backgroundWorker.CancellationPending)
				{
					// Breaking out leaves the later groups unformatted, while the names and GUIDs
					// stay written.
					break;
				}
				//対象範囲が無いときは進捗だけ進める
				if (nrf == null)
				{
					//斜体と下線は報告1回分、それ以外は4回分
					if (_doingFontGroupRange == _INDEX_ABSTRACT || _doingFontGroupRange == _INDEX_STATIC)
					{
                        // The skipped counts match what a non-empty group would report: one step
                        // for italic or underline, and four for SetFontRange, which reports four
                        // steps whether or not text fonts are enabled. This keeps the final step
                        // count the same however many groups are empty.
                        _insertProcessIndex += 1;
					}
					else
					{
						_insertProcessIndex += 4;
					}
					++_doingFontGroupRange;
				}
				else
				{
					// Exposed with _doingFontGroupRange for a progress handler that reads this
					// object.
					_doingFontGroupRangeNum = nrf.Cells.Count;
					//斜体
					if (_doingFontGroupRange == _INDEX_ABSTRACT)
					{
						if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_ABSTRACT))
						{
							return;
						}
						// Abstract classes and operations are gathered in slot _INDEX_ABSTRACT and
						// shown in italics.
						nrf.Font.Italic = true;
					}
					//下線
					else if (_doingFontGroupRange == _INDEX_STATIC)
					{
						if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_STATIC))
						{
							return;
						}
						// Static attributes and operations are gathered in slot _INDEX_STATIC and
						// underlined.
						nrf.Font.Underline = true;
					}
					//それ以外
					else
					{
						//文字飾り設定
						SetFontRange(_doingFontGroupRange, nrf);
					}
					++_doingFontGroupRange;
				}
			}
		}
		/// <summary>
		/// 解析した構造データのモジュール情報からExcelに記入
		/// </summary>
		/// <param name="node">モジュールノード情報</param>
		/// <param name="colIndex">列インデックス</param>
		/// <returns></returns>
		long SetModuleInfo(SYMERIX.ClassStructure.INode node, long colIndex)
		{
			// A node that is not a Module returns the index unchanged, so it takes no column.
			SYMERIX.ClassStructure.Module module = node as SYMERIX.ClassStructure.Module;
			if (module == null)
			{
				return colIndex;
			}
			// Module columns get their style group and outline level at once because they are
			// written one column at a time.
			SetNodeInfo(node, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_MODULE, true);
			++colIndex;
			_insertNumAry[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_MODULE]++;
			foreach (string key in module.NameSpace.Keys)
			{
				foreach (SYMERIX.ClassStructure.INode nameSpaceNode in module.NameSpace[key])
				{
					colIndex = SetNameSpaceInfo(nameSpaceNode, colIndex);
				}
			}
			//新規ネームスペース列
            if (Settings.Default.ENV_SETTING_ADDNEWCOL)
            {
                // The placeholder namespace closes the module's block. Layout with new columns on
                // and members loaded: a module holding one namespace with one class of two
                // attributes and one operation takes module 1, namespace 2, class 3, attributes
                // 4-5, new attribute 6, operation 7, new operation 8, new class 9, new namespace
                // 10.
                SetTextInfo(Resources.NEW_NAMESPACE_NAME, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_NAMESPACE, true);
                ++colIndex;
            }
			return colIndex;
		}
		/// <summary>
		/// 解析した構造データのネームスペース情報からExcelに記入
		/// </summary>
		/// <param name="node">ネームスペースノード情報</param>
		/// <param name="colIndex">列インデックス</param>
		/// <returns></returns>
		long SetNameSpaceInfo(SYMERIX.ClassStructure.INode node, long colIndex)
		{
			// As with modules, a node that is not a NameSpace takes no column.
			SYMERIX.ClassStructure.NameSpace package = node as SYMERIX.ClassStructure.NameSpace;
			if (package == null)
			{
				return colIndex;
			}
			SetNodeInfo(node, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_NAMESPACE, true);
			++colIndex;
			_insertNumAry[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_NAMESPACE]++;
			foreach (string key in package.Class.Keys)
			{
				foreach (SYMERIX.ClassStructure.INode classNode in package.Class[key])
				{
					colIndex = SetClassInfo(classNode, colIndex);
				}
			}
			//新規クラス列
            if (Settings.Default.ENV_SETTING_ADDNEWCOL)
            {
                // The placeholder class column is styled and outlined like a class and follows all
                // of the namespace's classes; unlike real classes, it is not added to
                // _insertNumAry.
                SetTextInfo(Resources.NEW_CLASS_NAME, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_CLASS, true);
                ++colIndex;
            }
			return colIndex;
		}
		/// <summary>
		/// 解析した構造データのクラス情報からExcelに記入
		/// </summary>
		/// <param name="node">クラスノード情報</param>
		/// <param name="colIndex">列インデックス</param>
		/// <returns></returns>
		long SetClassInfo(SYMERIX.ClassStructure.INode node, long colIndex)
		{
			SYMERIX.ClassStructure.Class mclass = node as SYMERIX.ClassStructure.Class;
			if (mclass == null)
			{
				return colIndex;
			}
			// Only the class column is styled and outlined here; member columns are grouped as
			// blocks further down.
			SetNodeInfo(node, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_CLASS, true);
			//抽象
			if (mclass.IsAbstract)
			{
				// _setNodeCell is one row high, so Columns[colIndex] is the single cell of that
				// column on the TM row.
				SetFontGroupRange(_INDEX_ABSTRACT, _setNodeCell.Columns[colIndex]);
			}

			//列用意
			colIndex++;
			_insertNumAry[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_CLASS]++;
			// startIndex marks the start of the attribute block and later of the operation block;
			// startIndexOutLine stays at the first member column for the outline grouping.
			long startIndex = colIndex;
            long startIndexOutLine = colIndex;
			//属性
			if (Settings.Default.ENV_SETTING_LOADATTR)
			{
				foreach (string key in mclass.Attrbute.Keys)
				{
					foreach (SYMERIX.ClassStructure.INode attributeNode in mclass.Attrbute[key])
					{
						colIndex = SetAttributeInfo(attributeNode, colIndex);
					}
				}
			}
			else if (Settings.Default.ENV_SETTING_CHECKANDINSERTEXISTCOLUMN && SYMERIX.ClassStructure.Node.IsExistNode(mclass.Attrbute))
            {
				//存在を示す列
				SetTextInfo(Resources.EXIST_ATTRIBUTE_NAME, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE, false);
				// When attributes are not listed one by one, a single marker column shows that the
				// class has some, but only when the existence-check setting is on.
				colIndex++;
				_insertNumAry[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE] += 1;
			}
            if (Settings.Default.ENV_SETTING_ADDNEWCOL)
			{
                // The new-attribute column follows the real or marker attributes and, like them,
                // gets no style of its own here.
                SetTextInfo(Resources.NEW_ATTRIBUTE_NAME, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE, false);
                colIndex++;
                _insertNumAry[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE] += 1;
			}
			//属性階層で括る
			long len = colIndex - startIndex;
			if (len > 0)
			{
				//列数が1ならその列のみ
				if (len == 1)
				{
					// A one-column block is passed as the single cell itself.
					SetFontGroupRange((int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE, _setNodeCell.Columns[startIndex]);
				}
				else
				{
					SetFontGroupRange((int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE, _setNodeCell.Columns[startIndex].Resize[Type.Missing, len]);
				}
			}

			// The operation block starts right after the attributes.
			startIndex = colIndex;
			//操作
			if (Settings.Default.ENV_SETTING_LOADOP)
			{
				foreach (string key in mclass.Operation.Keys)
				{
					foreach (SYMERIX.ClassStructure.INode operationNode in mclass.Operation[key])
					{
						colIndex = SetOperationInfo(operationNode, colIndex);
					}
				}
			}
			else if (Settings.Default.ENV_SETTING_CHECKANDINSERTEXISTCOLUMN && SYMERIX.ClassStructure.Node.IsExistNode(mclass.Operation))
            {
				//存在を示す列
				SetTextInfo(Resources.EXIST_OPERATION_NAME, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_OPERATION, false);
				colIndex++;
				_insertNumAry[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_OPERATION] += 1;
			}

			//新規操作列
			if (Settings.Default.ENV_SETTING_ADDNEWCOL)
			{
				bool checkEnableNew = true;
				//列挙型と共用体には操作を追加しない
				if (node.Sterotype.IndexOf("Enumeration", StringComparison.CurrentCultureIgnoreCase) >= 0)
				{
					// The stereotype test is a case-insensitive substring match, so any stereotype
					// containing "Enumeration" or "Union" gets no new-operation column.
					checkEnableNew = false;
				}
				else if (node.Sterotype.IndexOf("Union", StringComparison.CurrentCultureIgnoreCase) >= 0)
				{
					checkEnableNew = false;
				}
				//構造体は設定で許可された場合のみ
				else if (node.Sterotype.IndexOf("Struct", StringComparison.CurrentCultureIgnoreCase) >= 0
						&& (SYMERIX.ClassStructure.Class._CountableStructNewOperation == false))
				{
					// Stereotypes containing "Struct" get one only when CheckTMInsertNum has set
					// _CountableStructNewOperation from the settings.
					checkEnableNew = false;
				}
				if (checkEnableNew)
				{
					SetTextInfo(Resources.NEW_OPERATION_NAME,
						colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_OPERATION, false);
					colIndex++;
					_insertNumAry[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_OPERATION] += 1;
				}
			}

			// The operations get the same block styling as the attributes, using the operation
			// group.
			len = colIndex - startIndex;
			if (len > 0)
			{
				//列数が1ならその列のみ
				if (len == 1)
				{
					SetFontGroupRange((int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_OPERATION, _setNodeCell.Columns[startIndex]);
				}
				else
				{
					SetFontGroupRange((int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_OPERATION, _setNodeCell.Columns[startIndex].Resize[Type.Missing, len]);
				}
			}

			//メンバー列をまるめる
			len = colIndex - startIndexOutLine;
			if (len > 0)
			{
				//列数が1ならその列のみ
				if (len == 1)
				{
					_setNodeCell.Columns[startIndexOutLine].EntireColumn.OutlineLevel = _outlineLevel[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE];
				}
				else
				{
					_setNodeCell.Columns[startIndexOutLine].Resize[Type.Missing, len].EntireColumn.OutlineLevel = _outlineLevel[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE];
                }
			}

			// Returns the column after the last member, where the next class or the new-class
			// column goes.
			return colIndex;
		}
		/// <summary>
		/// 解析した構造データの属性情報からExcelに記入
		/// </summary>
		/// <param name="node">属性ノード情報</param>
		/// <param name="colIndex">列インデックス</param>
		/// <returns></returns>
		long SetAttributeInfo(SYMERIX.ClassStructure.INode node, long colIndex)
		{
			// A node that is not an Attribute takes no column.
			SYMERIX.ClassStructure.Attribute attribute = node as SYMERIX.ClassStructure.Attribute;
			if (attribute == null)
			{
				return colIndex;
			}
			// Written without a style or outline of its own; SetClassInfo styles the whole
			// attribute block.
			SetNodeInfo(node, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE, false);
			//静的なら
			if (attribute.IsStatic)
			{
				// Static attributes also join the underline group, so they carry both the
				// attribute style and the underline.
				SetFontGroupRange(_INDEX_STATIC, _setNodeCell.Columns[colIndex]);
			}

			colIndex++;
			_insertNumAry[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_ATTRIBUTE]++;
			return colIndex;
		}
		/// <summary>
		/// 解析した構造データの操作情報からExcelに記入
		/// </summary>
		/// <param name="node">操作ノード情報</param>
		/// <param name="colIndex">列インデックス</param>
		/// <returns></returns>
		long SetOperationInfo(SYMERIX.ClassStructure.INode node, long colIndex)
		{
			// A node that is not an Operation takes no column.
			SYMERIX.ClassStructure.Operation operation = node as SYMERIX.ClassStructure.Operation;
			if (operation == null)
			{
				return colIndex;
			}

			SetNodeInfo(node, colIndex, (int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_OPERATION, false);
			//抽象なら
			if (operation.IsAbstract)
			{
				SetFontGroupRange(_INDEX_ABSTRACT, _setNodeCell.Columns[colIndex]);
			}
			//静的なら
			if (operation.IsStatic)
			{
				// An operation that is both abstract and static joins both groups and ends up
				// italic and underlined.
				SetFontGroupRange(_INDEX_STATIC, _setNodeCell.Columns[colIndex]);
			}

			colIndex++;
			_insertNumAry[(int)ClassStructureNodeEnum.CLASSSTRUCTURENODE_OPERATION]++;
			return colIndex;
		}
		/// <summary>
		/// ActiveSheetが実行可能ならtrue
		/// </summary>
		/// <returns></returns>
		public static bool IsActiveSheetEnable(TMNAME_TYPE tmType)
		{
			Excel.Range tmRange;
			// The found range is discarded; only the yes-or-no answer is used.
			return IsActiveSheetEnable(tmType, out tmRange);
		}

		/// <summary>
		/// シートが実行可能ならtrue
		/// </summary>
		/// <returns></returns>
		public static bool IsActiveSheetEnable(TMNAME_TYPE tmType, out Excel.Range tmRange)
		{
			// The out range is cleared first, so every false return leaves it null.
			tmRange = null;
			try
			{
				string rangeName;
				// Each kind maps to a workbook-level name that the static constructor read from
				// settings; unlisted kinds return false.
				switch (tmType)
				{
					case TMNAME_TYPE.TM:
						rangeName = _TMSHEET_NAME;
						break;
					case TMNAME_TYPE.GUID:
						rangeName = _TMGUIDSHEET_NAME;
						break;
					case TMNAME_TYPE.SELECTTABLE:
						rangeName = _TMSELECTTABLE_NAME;
						break;
					case TMNAME_TYPE.REF:
						rangeName = _TMREF_NAME;
						break;
					case TMNAME_TYPE.SEARCHCONDTIONTABLE:
						rangeName = _TMSEARCHCONDITONTABLE_NAME;
						break;
				    case TMNAME_TYPE.MODEL_PROJECT:
				        rangeName = _TMMODELPROJECT_NAME;
				        break;
				    case TMNAME_TYPE.SRCSOMELINKTABLE:
				        rangeName = _TMSRCSOMELINKTABLE_NAME;
				        break;
				    case TMNAME_TYPE.TMRANGE:
				        rangeName = _TMRANGE_NAME;
				        break;
                    default:
						return false;
				}
				// A name that cannot be resolved may surface as an exception, which the catch
				// below treats as not found.
				tmRange = Globals.ThisAddIn.Application.Range[rangeName];
				//見つからなければGUIDセル名で再検索
				if (tmRange == null && tmType == TMNAME_TYPE.MODEL_PROJECT)
				{
					rangeName = _TMGUIDSHEET_NAME;
					tmRange = Globals.ThisAddIn.Application.Range[rangeName];
				}

			}
			catch
			{
				return false;
			}
			if (tmRange == null)
			{
				return false;
			}
			//アクティブシートなら
			if (Globals.ThisAddIn.Application.ActiveSheet == tmRange.Worksheet)
			{
				return true;
			}
			tmRange = null;
			return false;
		}
		/// <summary>
		/// Excelのセルにノード情報を書き込む
		/// </summary>
		/// <param name="node">対象ノード情報</param>
		/// <param name="colIndex">列インデックス</param>
		/// <param name="settingIndex">TM出力設定リストインデックス</param>
		/// <param name="setFontandOutline">フォント設定とグループ化をするか</param>
		void SetNodeInfo(SYMERIX.ClassStructure.INode node, long colIndex, int settingIndex, bool setFontandOutline)
		{
			string name;
			//ステレオタイプ表示位置
			if (Settings.Default.ENV_SETTING_STEREOTYPE_TAIL)
			{
				// Example: name "Foo" with stereotype "Struct" becomes "Foo<Struct>" when the
				// stereotype goes at the tail and "<Struct>Foo" otherwise; an empty stereotype
				// leaves just "Foo".
				name = node.Name + CreateStereoTypeName(node.Sterotype);
			}
			else
			{
				name = CreateStereoTypeName(node.Sterotype) + node.Name;
			}
			SetTextInfo(name, colIndex, settingIndex, setFontandOutline);
			// node.Data goes into the GUID row of the same column, when the sheet has one.
			SetGUIDInfo(node.Data, colIndex);
		}
		/// <summary>
		/// Excelのセルに名前書き込み
		/// </summary>
		/// <param name="name">名前</param>
		/// <param name="colIndex">列インデックス</param>
		/// <param name="settingIndex">TM出力設定リストインデックス</param>
		/// <param name="setFontandOutline">フォント設定とグループ化をするか</param>
		void SetTextInfo(string name, long colIndex, int settingIndex, bool setFontandOutline)
		{
			Excel.Range nr = null;
			//文字列配列
			long setnodeNameAryUpperBound = _setNodeNameAry.GetUpperBound(1);
			// A column beyond the block is recorded instead of written, which happens when the
			// walk yields more columns than CheckTMInsertNum counted.
			if (colIndex > setnodeNameAryUpperBound)
			{
				_errorColumnIndexList.Add(colIndex);
				return;
			}
			_setNodeNameAry[1, colIndex] = name;
			//文字飾りとグループ化
			if (setFontandOutline)
			{
				if (nr == null)
				{
					nr = _setNodeCell.Columns[colIndex];
				}
				SetFontGroupRange(settingIndex, nr);
				// The outline level is set on the whole sheet column right away, using the
				// _outlineLevel entry for this kind.
				nr.EntireColumn.OutlineLevel = _outlineLevel[settingIndex];
			}
		}
		/// <summary>
		/// ExcelのセルにGUID書き込み
		/// </summary>
		/// <param name="guid">GUID</param>
		/// <param name="colIndex">列インデックス</param>
		void SetGUIDInfo(string guid, long colIndex)
		{
			// Without a GUID row there is nothing to write.
			if (_setGUIDNameAry == null)
			{
				return;
			}
			//文字列配列
			long setnodeGUIDAryUpperBound = _setGUIDNameAry.GetUpperBound(1);
			// This is the same bound check as in SetTextInfo, so an overflowing column can appear
			// twice in ErrorColumnIndexList.
			if (colIndex > setnodeGUIDAryUpperBound)
			{
				_errorColumnIndexList.Add(colIndex);
				return;
			}
			_setGUIDNameAry[1, colIndex] = guid;
		}
		/// <summary>
		/// 文字飾りの要素別リストにrangeを合体
		/// </summary>
		/// <param name="settingIndex">TM出力設定リストインデックス</param>
		/// <param name="nr">加える範囲</param>
		void SetFontGroupRange(int settingIndex, Excel.Range nr)
		{
			//空なら
			if (_fontGroupRange[settingIndex] == null)
			{
				// The first range of a kind is stored as is; later ones are merged with Union, so
				// each kind is formatted with one call per property in
				// ConfigureNameAndFontGroupRange.
				_fontGroupRange[settingIndex] = nr;
			}
			else
			{
				//Range合体
				_fontGroupRange[settingIndex] = Globals.ThisAddIn.Application.Union(_fontGroupRange[settingIndex], nr);
			}
		}
		/// <summary>
		/// 引数ノードの文字飾り設定を初期原点列として取得する
		/// </summary>
		/// <param name="nr">初期原点列</param>
		void InitSrcCellColumnSettingItem(Excel.Range nr)
		{
			// A fresh item is built each time, so no value from an earlier capture survives.
			_initColumnSetting = new TMColumnSettingItem();
			//背景色
			if (nr.Interior.ColorIndex == (int)Excel.XlColorIndex.xlColorIndexNone)
			{
				// A cell with no fill is recorded as fully transparent black rather than as a
				// colour.
				_initColumnSetting._backGroundColor.SetColor(System.Drawing.Color.FromArgb(0, 0, 0, 0));
			}
			else
			{
				// Interior.Color is an OLE colour integer in BGR order, and FromOle turns it back
				// into a Color.
				_initColumnSetting._backGroundColor.SetColor(System.Drawing.ColorTranslator.FromOle((int)nr.Interior.Color));
			}
			//文字色
			_initColumnSetting._textColor.SetColor(System.Drawing.ColorTranslator.FromOle((int)nr.Font.Color));
			//文字太さ
			_initColumnSetting._bold = nr.Font.Bold;
			//Excel：左右寄せ
			_initColumnSetting._horizontalAlignment._xlData = nr.HorizontalAlignment;
			//Excel：上下寄せ
			_initColumnSetting._verticalAlignment._xlData = nr.VerticalAlignment;
		}
		/// <summary>
		/// 原点列を基準に文字飾り修正（ユーザー側に配慮し値が０値か初期値のものはスルー）
		/// </summary>
		/// <param name="settingIndex">TM出力設定リストインデックス</param>
		/// <param name="nr">加える範囲</param>
		void SetFontRange(int settingIndex, Excel.Range nr)
		{
			if (Settings.Default.ENV_SETTING_SETTEXTFONT)
			{
				// settingIndex selects the same slot in ColumnSettingsList as in _fontGroupRange
				// and _countNodeNumAry.
				TMColumnSettingItem tmpColumnSetting = Settings.Default.ColumnSettingsList[settingIndex];
				//文字色
				if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_TEXT_COLOR))
				{
					return;
				}
				// Properties equal to the captured source are left alone, because the inserted
				// copies already carry the source's look.
				if (_initColumnSetting._textColor != tmpColumnSetting._textColor)
				{
					nr.Font.Color = System.Drawing.ColorTranslator.ToOle(tmpColumnSetting._textColor.GetColor());
				}
				//背景色
				if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_BACKGROUND_COLOR))
				{
					return;
				}
				if (_initColumnSetting._backGroundColor != tmpColumnSetting._backGroundColor)
				{
					//RGBコードが０なら
					if (tmpColumnSetting._backGroundColor._color[0] == 0)
					{
						nr.Interior.ColorIndex = Excel.XlColorIndex.xlColorIndexNone;
					}
					else
					{
						nr.Interior.Color = System.Drawing.ColorTranslator.ToOle(tmpColumnSetting._backGroundColor.GetColor());
					}
				}
				//文字太さ
				if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_TEXT_BOLD))
				{
					return;
				}
				if (_initColumnSetting._bold != tmpColumnSetting._bold)
				{
					nr.Font.Bold = tmpColumnSetting._bold;
				}
				//文字列揃え
				if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_TEXT_VALIGNMENT))
				{
					return;
				}
				if (_initColumnSetting._verticalAlignment._xlData != tmpColumnSetting._verticalAlignment._xlData)
				{
					nr.VerticalAlignment = tmpColumnSetting._verticalAlignment.GetxlData();
				}
			}
			//フォント情報はどうせ使われないからそのまま報告
			else
			{
				// The same four steps are reported with nothing applied, so the progress totals do
				// not depend on the text-font setting.
				if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_TEXT_COLOR))
				{
					return;
				}
				if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_BACKGROUND_COLOR))
				{
					return;
				}
				if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_TEXT_BOLD))
				{
					return;
				}
				if (BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState.TMINSERTSTATE_CELL_TEXT_VALIGNMENT))
				{
					return;
				}
			}
		}
		/// <summary>
		/// 進捗を報告し中止要求をチェック
		/// </summary>
		/// <param name="insertState"></param>
		bool BackgroundWorkerReportProgressAndCheckCancell(TMColumnInsertState insertState)
		{
			// The state is stored even without a worker, so TmcolumnInsertState stays current.
			_tmcolumnInsertState = insertState;
			//進捗用報告
			if (_backgroundWorker != null)
			{
				// Reports the current step, then advances it; with a worker, the first call after
				// construction reports step 2.
				_backgroundWorker.ReportProgress(_insertProcessIndex, this);
				_insertProcessIndex++;
				//中止ならば保存を中断
				if (_backgroundWorker.CancellationPending)
				{
					return true;
				}
			}
			// Without a worker, nothing is ever cancelled.
			return false;
		}
		/// <summary>
		/// 挿入対象列が位置付けられているか
		/// </summary>
		public static bool IsInsertSelectColumn()
		{
			//選択列挿入でなければTMシートかどうかのみ
			if (!Settings.Default.ENV_SETTING_SELCOLINS)
			{
				// In the default mode, the only condition is that the TM range lies on the active
				// sheet.
				return IsActiveSheetEnable(TMNAME_TYPE.TM);
			}

			Excel.Range tmpRange = Globals.ThisAddIn.Application.ActiveCell;
			Excel.Range tmpCell = tmpRange.Cells[1, 1];
			//アウトラインレベルが1の列なら挿入可能
			if (tmpCell.EntireColumn.OutlineLevel == 1)
			{
				return true;
			}
			return false;
		}
		#endregion

        /// <summary>
        /// ステレオタイプをタグ付加書式に変更
        /// </summary>
        /// <param name="stereotype">ステレオタイプ</param>
        /// <returns>書式変更後のステレオタイプ書式</returns>
		public static string CreateStereoTypeName(string stereotype)
		{
			// Null and empty both give an empty string, so no "<>" appears; otherwise "Struct"
			// becomes "<Struct>".
			if (string.IsNullOrEmpty(stereotype))
			{
				return string.Empty;
			}
			return string.Format(_NAME_STEREOTYPE_FORMAT, stereotype);
		}
	}
}
