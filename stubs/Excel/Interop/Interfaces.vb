' Stand-in of the host program (Excel): the interop interfaces, enums and event delegates the
' add-in (014) calls, with only the members it calls. VARIANT members are typed dynamic as the
' embedded interop types are, so the add-in's casts and late-bound calls compile as written.
' The implementing classes (Workbook.vb, Range.vb) keep the workbook in memory.
Imports System.Collections
Imports System.Runtime.CompilerServices
Imports System.Runtime.InteropServices

Namespace Microsoft.Office.Interop.Excel

    Public Enum XlSearchOrder
        xlByRows = 1
        xlByColumns = 2
    End Enum

    Public Enum XlSearchDirection
        xlNext = 1
        xlPrevious = 2
    End Enum

    Public Enum XlCalculation
        xlCalculationAutomatic = -4105
        xlCalculationManual = -4135
    End Enum

    Public Enum XlReferenceStyle
        xlA1 = 1
    End Enum

    Public Enum XlColorIndex
        xlColorIndexNone = -4142
    End Enum

    Public Enum XlMousePointer
        xlDefault = -4143
        xlWait = 2
    End Enum

    Public Enum XlLookAt
        xlWhole = 1
        xlPart = 2
    End Enum

    Public Enum XlFindLookIn
        xlFormulas = -4123
        xlValues = -4163
    End Enum

    Public Enum XlCellType
        xlCellTypeConstants = 2
    End Enum

    Public Enum XlSpecialCellsValue
        xlTextValues = 2
    End Enum

    Public Enum XlPlacement
        xlMoveAndSize = 1
    End Enum

    Public Enum Constants
        xlBottom = -4107
        xlCenter = -4108
    End Enum

    Public Delegate Sub AppEvents_SheetActivateEventHandler(Sh As Object)
    Public Delegate Sub AppEvents_WorkbookActivateEventHandler(Wb As Workbook)
    Public Delegate Sub AppEvents_WorkbookOpenEventHandler(Wb As Workbook)
    Public Delegate Sub AppEvents_NewWorkbookEventHandler(Wb As Workbook)
    Public Delegate Sub AppEvents_SheetSelectionChangeEventHandler(Sh As Object, Target As Range)

    Public Interface AppEvents_Event
        Event SheetActivate As AppEvents_SheetActivateEventHandler
        Event WorkbookActivate As AppEvents_WorkbookActivateEventHandler
        Event WorkbookOpen As AppEvents_WorkbookOpenEventHandler
        Event NewWorkbook As AppEvents_NewWorkbookEventHandler
        Event SheetSelectionChange As AppEvents_SheetSelectionChangeEventHandler
    End Interface

    <ComImport, Guid("f4cdb829-7202-4056-baee-2e75dd95d917")>
    Public Interface Application
        Inherits AppEvents_Event
        ReadOnly Property Application As Application
        ReadOnly Property Workbooks As Workbooks
        ReadOnly Property ActiveWorkbook As Workbook
        <Dynamic> ReadOnly Property ActiveSheet As <Dynamic> Object
        ReadOnly Property ActiveCell As Range
        <Dynamic> ReadOnly Property Selection As <Dynamic> Object
        Property Calculation As XlCalculation
        Property ScreenUpdating As Boolean
        Property Cursor As XlMousePointer
        ReadOnly Property Hwnd As Integer
        ReadOnly Property Range(Cell1 As Object, Optional Cell2 As Object = Nothing) As Range
        ''' <summary>
        ''' A ParamArray stands in for Excel's optional parameters Arg3 through Arg30, so this takes
        ''' any number of extra ranges, while Excel's signature stops at thirty in all.
        ''' </summary>
        Function Union(Arg1 As Range, Arg2 As Range, ParamArray Args As Object()) As Range
        Function Intersect(Arg1 As Range, Arg2 As Range, ParamArray Args As Object()) As Range
    End Interface

    <ComImport, Guid("ab0de11e-78c5-43ba-9b8d-6e4f0f2e2e2c")>
    Public Interface Workbooks
        Function Add(Optional Template As Object = Nothing) As Workbook
        ''' <summary>
        ''' Only Filename is declared; Excel's Open also has optional arguments such as UpdateLinks,
        ''' ReadOnly and Password, which cannot be passed through this interface.
        ''' </summary>
        Function Open(Filename As String) As Workbook
    End Interface

    <ComImport, Guid("d7354c32-1800-41f6-886a-c90f65c743ce")>
    Public Interface Workbook
        ReadOnly Property Name As String
        ReadOnly Property FullName As String
        ReadOnly Property Worksheets As Sheets
        ReadOnly Property Names As Names
        Sub Save()
        ''' <summary>
        ''' Only Filename is declared; Excel's SaveAs also takes FileFormat, Password and further
        ''' optional arguments.
        ''' </summary>
        Sub SaveAs(Filename As Object)
    End Interface

    <ComImport, Guid("a90c8e9f-9586-48e1-83b0-9b3fd4263d8c")>
    Public Interface Sheets
        <Dynamic> Default ReadOnly Property Item(Index As Object) As <Dynamic> Object
    End Interface

    <ComImport, Guid("7f09659f-d048-4651-86b3-95bdaca2cc0a")>
    Public Interface Worksheet
        ReadOnly Property Name As String
        ReadOnly Property Cells As Range
        ReadOnly Property UsedRange As Range
        ReadOnly Property Range(Cell1 As Object, Optional Cell2 As Object = Nothing) As Range
        Sub Activate()
        Sub Copy(Optional Before As Object = Nothing, Optional After As Object = Nothing)
    End Interface

    <ComImport, Guid("6ffdf0da-76c4-4447-95e7-a0e600a24a7b")>
    Public Interface Range
        Inherits IEnumerable
        ReadOnly Property Worksheet As Worksheet
        <Dynamic> Default ReadOnly Property _Default(RowIndex As Object, Optional ColumnIndex As Object = Nothing) As <Dynamic> Object
        <Dynamic> ReadOnly Property Item(RowIndex As Object, Optional ColumnIndex As Object = Nothing) As <Dynamic> Object
        ReadOnly Property Cells As Range
        ReadOnly Property Rows As Range
        ReadOnly Property Columns As Range
        ReadOnly Property EntireRow As Range
        ReadOnly Property EntireColumn As Range
        ReadOnly Property CurrentRegion As Range
        ReadOnly Property Areas As Areas
        ReadOnly Property Row As Integer
        ReadOnly Property Column As Integer
        ReadOnly Property Count As Integer
        ReadOnly Property Offset(Optional RowOffset As Object = Nothing, Optional ColumnOffset As Object = Nothing) As Range
        ReadOnly Property Resize(Optional RowSize As Object = Nothing, Optional ColumnSize As Object = Nothing) As Range
        ReadOnly Property Address(Optional RowAbsolute As Object = Nothing, Optional ColumnAbsolute As Object = Nothing, Optional ReferenceStyle As XlReferenceStyle = XlReferenceStyle.xlA1, Optional External As Object = Nothing, Optional RelativeTo As Object = Nothing) As String
        <Dynamic> Property Value(Optional RangeValueDataType As Object = Nothing) As <Dynamic> Object
        <Dynamic> Property Value2 As <Dynamic> Object
        <Dynamic> ReadOnly Property Text As <Dynamic> Object
        <Dynamic> Property Formula As <Dynamic> Object
        <Dynamic> Property Hidden As <Dynamic> Object
        <Dynamic> Property OutlineLevel As <Dynamic> Object
        <Dynamic> ReadOnly Property Summary As <Dynamic> Object
        <Dynamic> Property HorizontalAlignment As <Dynamic> Object
        <Dynamic> Property VerticalAlignment As <Dynamic> Object
        ReadOnly Property Font As Font
        ReadOnly Property Interior As Interior
        ReadOnly Property Comment As Comment
        Function AddComment(Optional Text As Object = Nothing) As Comment
        Sub ClearComments()
        Function ClearContents() As <Dynamic> Object
        Function ClearFormats() As <Dynamic> Object
        Function [Select]() As <Dynamic> Object
        Function Copy(Optional Destination As Object = Nothing) As <Dynamic> Object
        Function Insert(Optional Shift As Object = Nothing, Optional CopyOrigin As Object = Nothing) As <Dynamic> Object
        Function Find(What As Object, Optional After As Object = Nothing, Optional LookIn As Object = Nothing, Optional LookAt As Object = Nothing, Optional SearchOrder As Object = Nothing, Optional SearchDirection As XlSearchDirection = XlSearchDirection.xlNext, Optional MatchCase As Object = Nothing, Optional MatchByte As Object = Nothing, Optional SearchFormat As Object = Nothing) As Range
        Function FindNext(Optional After As Object = Nothing) As Range
        Function SpecialCells(Type As XlCellType, Optional Value As Object = Nothing) As Range
    End Interface

    <ComImport, Guid("b84388b6-6738-418e-beb4-8c3ff022cb27")>
    Public Interface Areas
        Inherits IEnumerable
        ReadOnly Property Count As Integer
        Default ReadOnly Property Item(Index As Integer) As Range
    End Interface

    <ComImport, Guid("e6683b10-4ec0-4597-a5a6-f4759be5e1cd")>
    Public Interface Font
        <Dynamic> Property Color As <Dynamic> Object
        <Dynamic> Property Bold As <Dynamic> Object
        <Dynamic> Property Italic As <Dynamic> Object
        <Dynamic> Property Underline As <Dynamic> Object
    End Interface

    <ComImport, Guid("69f660f9-1077-4d1e-8650-35895d5484b3")>
    Public Interface Interior
        <Dynamic> Property Color As <Dynamic> Object
        <Dynamic> Property ColorIndex As <Dynamic> Object
    End Interface

    <ComImport, Guid("a6c27213-ceb5-4bf0-b729-cb80992c1ff5")>
    Public Interface Comment
        Function Text(Optional Str As Object = Nothing, Optional Start As Object = Nothing, Optional Overwrite As Object = Nothing) As String
        Property Visible As Boolean
        ReadOnly Property Shape As Shape
    End Interface

    <ComImport, Guid("ad4fe03e-d6e6-4e65-88be-b5b0ee1a89b5")>
    Public Interface Shape
        Property Placement As XlPlacement
    End Interface

    <ComImport, Guid("59893316-812c-4e2f-b955-1a9ff2dcf4f0")>
    Public Interface Names
        Function Add(Optional Name As Object = Nothing, Optional RefersTo As Object = Nothing) As Name
    End Interface

    <ComImport, Guid("3b1d1f0e-5a4e-4c1b-9f57-4d0c2b8e6a71")>
    Public Interface Name
        ReadOnly Property Name As String
        ReadOnly Property RefersTo As Object
    End Interface

End Namespace
