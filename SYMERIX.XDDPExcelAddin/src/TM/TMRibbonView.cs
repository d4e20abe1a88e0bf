/*
 * Shared tracker of whether the active Excel sheet carries the TM, GUID and REF name ranges, and
 * of where the selection lies relative to the TM range. InitializeComponent must run once the
 * ribbon exists: it subscribes every part view and this class to the two change events, then hooks
 * Excel application events. Sheet and workbook events funnel into CheckTMActive, which raises
 * Event_ChangeTMSheet and, on a TM sheet, replays a selection change. Selection changes update the
 * shared SelectionState and raise Event_ChangeTMCell. Dispose removes both sets of subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;

namespace SYMERIX.XDDPExcelAddin.TM
{
    public class TMRibbonView : IDisposable
    {
        /// <summary>
        /// Delegates are kept in fields so Dispose can remove the same instances from the Excel
        /// event sources.
        /// </summary>
        private Excel.AppEvents_SheetActivateEventHandler EventDel_SheetActivate;
        private Excel.AppEvents_WorkbookActivateEventHandler EventDel_WorkbookActivate;
        private Excel.AppEvents_WorkbookOpenEventHandler EventDel_WorkbookOpen;
        private Excel.AppEvents_SheetSelectionChangeEventHandler EventDel_SheetSelectionChange;
        private Excel.AppEvents_NewWorkbookEventHandler EventDel_NewWorkbook;

        /// <summary>
        /// Raised by CheckTMActive with this instance as sender, so subscribers can read the flags
        /// and name ranges from it.
        /// </summary>
        public event EventHandler Event_ChangeTMSheet = null;
        /// <summary>
        /// Raised by the selection handler when SelectionState is first created or any of its four
        /// flags differs from the previous selection.
        /// </summary>
        public event EventHandler Event_ChangeTMCell = null;

        private static readonly TMRibbonView _instance = new TMRibbonView();
        public static TMRibbonView Instance { get { return _instance; } }

        private RibbonButton _tmImportButton;

        /// <summary>
        /// All three ranges are overwritten through out parameters on every CheckTMActive call; the
        /// matching flag below tells whether each one was found.
        /// </summary>
        private Excel.Range _tmNameRange;
        public Excel.Range TmNameRange{ get { return _tmNameRange; } }
        private Excel.Range _tmGUIDNameRange;
        public Excel.Range TmGUIDNameRange{ get { return _tmGUIDNameRange; } }
        private Excel.Range _tmRefNameRange;
        public Excel.Range TmRefNameRange { get { return _tmRefNameRange; } }

        /// <summary>
        /// While false, the next CheckTMActive raises the sheet event even if no flag changed; the
        /// workbook activate, open and new handlers reset it.
        /// </summary>
        private bool _initActive = false;
        private bool _Active = false;
        public bool Active { get { return _Active; } }
        private bool _GUIDActive = false;
        public bool GUIDActive { get { return _GUIDActive; } set { _GUIDActive = value; } }
        private bool _RefActive = false;
        public bool RefActive { get { return _RefActive; } set { _RefActive = value; } }

        /// <summary>
        /// Null until the first selection change on a TM sheet, and set back to null each time the
        /// sheet event is raised; IsSelectColumnOutline1 checks for this.
        /// </summary>
        private TMSelectionState _selectionState = null;
        public TMSelectionState SelectionState { get { return _selectionState; } }

        public TMRibbonFolderImportView _folderImportView = new TMRibbonFolderImportView();
        public TMRibbonPickupColumnView _pickupColumnView = new TMRibbonPickupColumnView();
        public TMRibbonPickupRowView _pickupRowView = new TMRibbonPickupRowView();
        public TMRibbonPickupGroupColumnView _pickupGroupColumnView = new TMRibbonPickupGroupColumnView();
        public TMRibbonPickupAllGroupView _pickupAllGroupView = new TMRibbonPickupAllGroupView();
        public TMRibbonExpandView _expandView = new TMRibbonExpandView();
        public TMRibbonHyperLinkView _hyperlinkView = new TMRibbonHyperLinkView();
        public TMRibbonPickupSelectionItemView _pickupSelectionItemView = new TMRibbonPickupSelectionItemView();
        public TMRibbonPickupSearchConditionItemView _pickupSearchConditionItemView = new TMRibbonPickupSearchConditionItemView();
        /// <summary>
        /// List order is the order in which part views are initialized, subscribed and disposed, so
        /// their handlers run before this class's own.
        /// </summary>
        private List<ITMRibbonPartView> _partViewList = new List<ITMRibbonPartView>();

        public TMRibbonView()
        {
            _partViewList.Add(_folderImportView);
            _partViewList.Add(_pickupColumnView);
            _partViewList.Add(_pickupRowView);
            _partViewList.Add(_pickupGroupColumnView);
            _partViewList.Add(_pickupAllGroupView);
            _partViewList.Add(_expandView);
            _partViewList.Add(_hyperlinkView);
            _partViewList.Add(_pickupSelectionItemView);
            _partViewList.Add(_pickupSearchConditionItemView);
        }

        /// <summary>
        /// Call once after the ribbon is built; a second call adds a second set of subscriptions to
        /// every event.
        /// </summary>
        public void InitializeComponent(MIXDDPRibbon ribbon)
        {
            this._tmImportButton = ribbon.tmImportButton;

            foreach (ITMRibbonPartView _partView in _partViewList)
            {
                _partView.InitializeComponent(ribbon);
                Event_ChangeTMSheet += _partView.UpdateChangeTMSheetEventHandler;
                Event_ChangeTMCell += _partView.UpdateChangeTMCellEventHandler;
            }
            Event_ChangeTMSheet += this.UpdateChangeTMSheetEventHandler;
            Event_ChangeTMCell += this.UpdateChangeTMCellEventHandler;

            // Excelのイベント
            this.EventDel_SheetActivate = new Excel.AppEvents_SheetActivateEventHandler(this.SheetActivateEventHandler);
            this.EventDel_WorkbookActivate = new Excel.AppEvents_WorkbookActivateEventHandler(this.WorkbookActivateEventHandler);
            this.EventDel_SheetSelectionChange = new Excel.AppEvents_SheetSelectionChangeEventHandler(this.SheetSelectionChangeEventHandler);
            this.EventDel_WorkbookOpen = new Excel.AppEvents_WorkbookOpenEventHandler(this.WorkbookOpenEventsHandler);
            this.EventDel_NewWorkbook = new Excel.AppEvents_NewWorkbookEventHandler(this.NewWorkbookEventsHandler);
            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application).SheetActivate += this.EventDel_SheetActivate;
            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application.Application).WorkbookActivate += this.EventDel_WorkbookActivate;
            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application.Application).SheetSelectionChange += this.EventDel_SheetSelectionChange;
            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application.Application).WorkbookOpen += this.EventDel_WorkbookOpen;
            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application.Application).NewWorkbook += this.EventDel_NewWorkbook;

            // リボンの読込み時に開いているシートで初期化
            CheckTMActive();
        }

        /// <summary>
        /// Disposes each part view and removes the subscriptions made in InitializeComponent, using
        /// the stored delegates for the Excel events.
        /// </summary>
        public void Dispose()
        {
            foreach (ITMRibbonPartView _partView in _partViewList)
            {
                _partView.Dispose();
                Event_ChangeTMSheet -= _partView.UpdateChangeTMSheetEventHandler;
                Event_ChangeTMCell -= _partView.UpdateChangeTMCellEventHandler;
            }
            Event_ChangeTMSheet -= this.UpdateChangeTMSheetEventHandler;
            Event_ChangeTMCell -= this.UpdateChangeTMCellEventHandler;

            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application).SheetActivate -= this.EventDel_SheetActivate;
            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application.Application).WorkbookActivate -= this.EventDel_WorkbookActivate;
            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application.Application).SheetSelectionChange -= this.EventDel_SheetSelectionChange;
            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application.Application).WorkbookOpen -= this.EventDel_WorkbookOpen;
            ((Excel.AppEvents_Event)Globals.ThisAddIn.Application.Application).NewWorkbook -= this.EventDel_NewWorkbook;
        }

        /// <summary>
        /// A click on the split button itself returns the button last stored in Tag, or null if
        /// none was stored yet. A click on a menu button stores it in Tag, copies its image and
        /// enabled state onto the split button and returns it. Any other sender yields null.
        /// </summary>
        public static RibbonButton SplitButton_Click(RibbonSplitButton rsb, object sender)
        {
            if (object.Equals(rsb, sender))
            {
                return (rsb.Tag as RibbonButton);
            }
            else
            {
                var rb = sender as RibbonButton;
                if (rb != null)
                {
                    //“最後に押されたボタン”の情報を保；
                    rsb.Tag = sender;
                    rsb.OfficeImageId = rb.OfficeImageId;
                    rsb.ButtonEnabled = rb.Enabled;
                }
                return rb;
            }

        }

        /// <summary>
        /// Checks the TM, GUID and REF name ranges on the active sheet and notes whether any flag
        /// changed. For example, going from a TM sheet to a plain sheet turns Active from true to
        /// false and fires the sheet event, while going between two plain sheets after
        /// initialization fires nothing.
        /// </summary>
        private void CheckTMActive()
        {
            bool Active = false;
            if (TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.TM, out this._tmNameRange) == true)
            {
                Active = true;
            }

            bool change = false;
            if (Active != this._Active)
            {
                this._Active = Active;
                change = true;
            }

            Active = false;
            if (TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.GUID, out this._tmGUIDNameRange) == true)
            {
                Active = true;
            }
            if (Active != this._GUIDActive)
            {
                this._GUIDActive = Active;
                change = true;
            }

            Active = false;
            if (TMColumnStructure.IsActiveSheetEnable(TMNAME_TYPE.REF, out this._tmRefNameRange) == true)
            {
                Active = true;
            }
            if (Active != this._RefActive)
            {
                this._RefActive = Active;
                change = true;
            }

            //初期化
            if (this._initActive == false)
            {
                this._initActive = true;
                change = true;
            }

            // Any active flag forces a refresh even when no flag changed, so moving between two TM
            // sheets still refreshes the views with the new ranges.
            if (this._Active == true || this._GUIDActive == true || this._RefActive == true)
            {
                change = true;
            }

            if (change == true)
            {
                // Dropping the selection state makes the replayed selection change count as new,
                // so Event_ChangeTMCell fires for the new sheet.
                this._selectionState = null;
                this.Event_ChangeTMSheet(this, EventArgs.Empty);
                if (this._Active == true)
                {
                    //※リボンを初期化する前にシートアクティベートのイベントは終わっているのでSelectionChangeのイベントを起こす
                        SheetSelectionChangeEventHandler(Globals.ThisAddIn.Application.ActiveSheet, Globals.ThisAddIn.Application.Selection);
                }
            }
        }

        /// <summary>
        /// Unlike the workbook handlers, this does not reset _initActive, so on plain sheets it
        /// fires only when a flag changes.
        /// </summary>
        private void SheetActivateEventHandler(Object sender)
        {
                CheckTMActive();
        }

        private void WorkbookActivateEventHandler(object sender)
        {
            // Resetting _initActive makes the sheet event fire for the newly activated workbook
            // even when the flags come out the same.
            this._initActive = false;
            CheckTMActive();
        }

        private void WorkbookOpenEventsHandler(Excel.Workbook Wb)
        {
            this._initActive = false;
            CheckTMActive();
        }

        public void NewWorkbookEventsHandler(Excel.Workbook Wb)
        {
            this._initActive = false;
            CheckTMActive();
        }


        /// <summary>
        /// Tests the selection against the TM range in order. A direct overlap sets inTM, row and
        /// column. Otherwise an overlap of the selection's entire columns sets column only, and
        /// otherwise an overlap of its entire rows sets row only. With a TM range of B3:F10, D5
        /// sets all three, D20 column only and H5 row only. On sheets without the TM range nothing
        /// is updated.
        /// </summary>
        private void SheetSelectionChangeEventHandler(object Sh, Excel.Range Target)
        {
            if (this._Active == true)
            {
                Excel.Range rangeTM = TMPickupProc.GetTMRange(this._tmNameRange);

                bool _inTM = false;
                bool _row = false;
                bool _column = false;
                bool _multicell = false;

                // A failure reading the cell count is treated as a multi-cell selection.
                try
                {
                    if (Target.Cells.Count > 1)
                    {
                        _multicell = true;
                    }
                }
                catch
                {
                    _multicell = true;
                }

                Excel.Range selectTMRange = null;
                // Application.Intersect returns null when the ranges do not overlap; the trailing
                // Type.Missing arguments fill its optional parameters.
                selectTMRange = Globals.ThisAddIn.Application.Intersect(Target, rangeTM, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                if (selectTMRange != null)
                {
                    _inTM = true;
                    _row = true;
                    _column = true;
                }
                else
                {
                    selectTMRange = Globals.ThisAddIn.Application.Intersect(Target.EntireColumn, rangeTM, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    if (selectTMRange != null)
                    {
                        _column = true;
                    }
                    else
                    {
                        selectTMRange = Globals.ThisAddIn.Application.Intersect(Target.EntireRow, rangeTM, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        if (selectTMRange != null)
                        {
                            _row = true;
                        }
                    }
                }

                bool change = false;

                // The first selection after a sheet check always counts as a change.
                if (this._selectionState == null)
                {
                    this._selectionState = new TMSelectionState();
                    change = true;
                }
                else
                {
                    if (this._selectionState._inTM != _inTM || this._selectionState._row != _row || this._selectionState._column != _column || this._selectionState._multiCell != _multicell)
                    {
                        change = true;
                    }
                    // selectTMRange may be null here, and then _selectTMRange stays null to mean
                    // there is no intersection.
                    this._selectionState._selectTMRange = null;
                }

                //高速化のため再利用
                this._selectionState._selectTMRange = selectTMRange;
                this._selectionState._inTM = _inTM;
                this._selectionState._row = _row;
                this._selectionState._column = _column;
                this._selectionState._multiCell = _multicell;

                if (change == true)
                {
                    this.Event_ChangeTMCell(this, EventArgs.Empty);
                }

                rangeTM = null;
                selectTMRange = null;
            }
        }

        /// <summary>
        /// Enables the import button only while the active sheet has the TM range.
        /// </summary>
        public void UpdateChangeTMSheetEventHandler(object sender, EventArgs e)
        {
            TMRibbonView ribbonView = sender as TMRibbonView;
            if (ribbonView != null)
            {
                this._tmImportButton.Enabled = ribbonView.Active;
            }
        }

        /// <summary>
        /// Acts only when the ENV_SETTING_SELCOLINS setting is on; otherwise the button keeps the
        /// state set by the sheet event.
        /// </summary>
        public void UpdateChangeTMCellEventHandler(object sender, EventArgs e)
        {
            if (XDDPExcelAddin.Properties.Settings.Default.ENV_SETTING_SELCOLINS == true)
            {
                TMRibbonView ribbonView = sender as TMRibbonView;
                if (ribbonView != null)
                {
                    //構造項目列用、下記2つの条件に合致する場合ボタンを押下状態にする
                    bool active = false;
                    // Enabled only for a single cell whose column crosses the matrix, the cell
                    // inside it or not (a hit on the matrix sets _column too), as for the
                    // folder-import button.
                    if (true
                     && ribbonView.SelectionState._multiCell == false
                     && ribbonView.SelectionState._column == true
                     )
                    {
                        active = true;
                    }
                    this._tmImportButton.Enabled = active;
                }
            }
        }
        /// <summary>
        /// True when an overlap with the TM range, or with its rows or columns, is recorded and its
        /// entire columns have outline level 1. False when no selection state or overlap exists.
        /// </summary>
        public bool IsSelectColumnOutline1()
        {
            if (SelectionState != null && SelectionState._selectTMRange != null)
            {
                if (SelectionState._selectTMRange.EntireColumn.OutlineLevel == 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
