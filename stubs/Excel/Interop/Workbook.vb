' Stand-in of the host program (Excel): application, workbooks, sheets and defined names kept in
' memory, the application events, and a plain text workbook file:
'   Sheet1!                     a sheet (sheets keep the order of their first line)
'   Sheet1!B3<TAB>value[<TAB>format[<TAB>comment]]    a cell; "=..." is a formula, "'" forces text
'   Sheet1!C:E<TAB>format       columns (rows: Sheet1!5:5), e.g. "outline=2 hidden bold=1"
'   TM<TAB>=Sheet1!$B$3         a workbook name (Sheet1!TM<TAB>... for a sheet's own name)
' Formats: outline=N hidden color=#RRGGBB bold=1 italic=1 underline=N fill=#RRGGBB|none halign=N valign=N.
' Tabs, line breaks and backslashes in values are written \t \n \\.
Imports System.Collections.Generic
Imports System.IO
Imports System.Linq
Imports System.Text

Namespace Microsoft.Office.Interop.Excel

    ''' <summary>
    ''' Keeps the host's workbooks, sheets and names in memory: creating or opening a workbook
    ''' registers it with the application, raises the matching events and makes it active. A–Z
    ''' references and defined names are read through the workbook's Resolve method. Workbooks load
    ''' from and save to the text file format above.
    ''' </summary>
    Friend Class SearchState
        Public What As String = ""
        Public LookIn As XlFindLookIn = XlFindLookIn.xlFormulas
        Public LookAt As XlLookAt = XlLookAt.xlPart
        Public Order As XlSearchOrder = XlSearchOrder.xlByRows
        Public Direction As XlSearchDirection = XlSearchDirection.xlNext
        Public MatchCase As Boolean
    End Class

    ''' <summary>Copied whole columns: their lines and their cells by row.</summary>
    Friend Class ColumnClip
        Public ReadOnly Lines As New List(Of LineData)
        Public ReadOnly Cells As New List(Of Dictionary(Of Integer, CellData))
    End Class

    ''' <summary>The host application. A console host creates it, opens or adds workbooks, selects
    ''' ranges and prints sheets; the add-in sees it through the Application interface.</summary>
    Public Class ApplicationClass
        Implements Application

        Friend ReadOnly Books As New WorkbooksClass(Me)
        Friend ActiveBook As WorkbookClass
        Friend Clipboard As ColumnClip
        Friend ReadOnly Search As New SearchState()

        Public Event SheetActivate As AppEvents_SheetActivateEventHandler Implements AppEvents_Event.SheetActivate
        Public Event WorkbookActivate As AppEvents_WorkbookActivateEventHandler Implements AppEvents_Event.WorkbookActivate
        Public Event WorkbookOpen As AppEvents_WorkbookOpenEventHandler Implements AppEvents_Event.WorkbookOpen
        Public Event NewWorkbook As AppEvents_NewWorkbookEventHandler Implements AppEvents_Event.NewWorkbook
        Public Event SheetSelectionChange As AppEvents_SheetSelectionChangeEventHandler Implements AppEvents_Event.SheetSelectionChange

        Friend Sub OnSheetActivate(sh As WorksheetClass)
            RaiseEvent SheetActivate(sh)
        End Sub

        Friend Sub OnWorkbookActivate(wb As WorkbookClass)
            RaiseEvent WorkbookActivate(wb)
        End Sub

        Friend Sub OnWorkbookOpen(wb As WorkbookClass)
            RaiseEvent WorkbookOpen(wb)
        End Sub

        Friend Sub OnNewWorkbook(wb As WorkbookClass)
            RaiseEvent NewWorkbook(wb)
        End Sub

        Friend Sub OnSelectionChange(sh As WorksheetClass, target As RangeClass)
            RaiseEvent SheetSelectionChange(sh, target)
        End Sub

        Public ReadOnly Property Application As Application Implements Application.Application
            Get
                Return Me
            End Get
        End Property

        Public ReadOnly Property Workbooks As Workbooks Implements Application.Workbooks
            Get
                Return Books
            End Get
        End Property

        Public ReadOnly Property ActiveWorkbook As Workbook Implements Application.ActiveWorkbook
            Get
                Return ActiveBook
            End Get
        End Property

        Public ReadOnly Property ActiveSheet As Object Implements Application.ActiveSheet
            Get
                Return If(ActiveBook Is Nothing, Nothing, ActiveBook.Active)
            End Get
        End Property

        Public ReadOnly Property ActiveCell As Range Implements Application.ActiveCell
            Get
                Return If(ActiveBook Is Nothing, Nothing, ActiveBook.Active.Current)
            End Get
        End Property

        Public ReadOnly Property Selection As Object Implements Application.Selection
            Get
                Return If(ActiveBook Is Nothing, Nothing, ActiveBook.Active.Selected)
            End Get
        End Property

        ''' <summary>
        ''' These three settings are only stored. Unlike Excel, switching to manual calculation or
        ''' turning off screen updating changes nothing here, and the cursor value is never shown.
        ''' </summary>
        Public Property Calculation As XlCalculation = XlCalculation.xlCalculationAutomatic Implements Application.Calculation
        Public Property ScreenUpdating As Boolean = True Implements Application.ScreenUpdating
        Public Property Cursor As XlMousePointer = XlMousePointer.xlDefault Implements Application.Cursor

        ''' <summary>The window the host gives as Excel's main window (0: none).</summary>
        Public WindowHandle As Integer

        ''' <summary>
        ''' Unlike Excel, which returns its own main window, this gives whatever the host put in
        ''' WindowHandle, and 0 when the host set nothing.
        ''' </summary>
        Public ReadOnly Property Hwnd As Integer Implements Application.Hwnd
            Get
                Return WindowHandle
            End Get
        End Property

        Private ReadOnly Property IRange(Cell1 As Object, Optional Cell2 As Object = Nothing) As Range Implements Application.Range
            Get
                Return get_Range(Cell1, Cell2)
            End Get
        End Property

        ''' <summary>A defined name or an A1 reference, read against the active sheet; throws when unknown.</summary>
        Public Function get_Range(Cell1 As Object, Optional Cell2 As Object = Nothing) As Range
            If ActiveBook Is Nothing Then Throw Grid.Fail("No workbook is open.")
            Return ActiveBook.Active.get_Range(Cell1, Cell2)
        End Function

        Public Function Union(Arg1 As Range, Arg2 As Range, ParamArray Args As Object()) As Range Implements Application.Union
            Dim all = Ranges(Arg1, Arg2, Args)
            Return New RangeClass(all(0).Sheet, Grid.Normalize(all.SelectMany(Function(r) r.AreaList)))
        End Function

        Public Function Intersect(Arg1 As Range, Arg2 As Range, ParamArray Args As Object()) As Range Implements Application.Intersect
            Dim all = Ranges(Arg1, Arg2, Args)
            Dim acc As IEnumerable(Of Area) = all(0).AreaList
            For Each r In all.Skip(1)
                Dim nextAcc As New List(Of Area)
                For Each a In acc
                    For Each b In r.AreaList
                        Dim x As Area
                        If a.Intersect(b, x) Then nextAcc.Add(x)
                    Next
                Next
                acc = nextAcc
            Next
            If Not acc.Any() Then Return Nothing
            Return New RangeClass(all(0).Sheet, Grid.Normalize(acc))
        End Function

        Private Shared Function Ranges(a As Range, b As Range, rest As Object()) As List(Of RangeClass)
            Dim all As New List(Of RangeClass)
            For Each o In New Object() {a, b}.Concat(If(rest, New Object() {}))
                If Grid.IsMissing(o) Then Continue For
                Dim r = TryCast(o, RangeClass)
                If r Is Nothing Then Throw Grid.Fail("Union/Intersect takes ranges only.")
                If all.Count > 0 AndAlso r.Sheet IsNot all(0).Sheet Then Throw Grid.Fail("Union/Intersect of ranges on different sheets.")
                all.Add(r)
            Next
            If all.Count < 2 Then Throw Grid.Fail("Union/Intersect needs two ranges.")
            Return all
        End Function
    End Class

    Public Class WorkbooksClass
        Implements Workbooks
        Private ReadOnly _app As ApplicationClass
        Friend ReadOnly List As New List(Of WorkbookClass)

        Friend Sub New(app As ApplicationClass)
            _app = app
        End Sub

        ''' <summary>A new workbook with one sheet; raises NewWorkbook and WorkbookActivate.</summary>
        Public Function Add(Optional Template As Object = Nothing) As Workbook Implements Workbooks.Add
            ' Template is ignored in this stub. Excel uses it to choose a sheet type or a template
            ' file for the new workbook.
            Dim wb = NewBook()
            wb.AddSheet("Sheet1")
            List.Add(wb)
            _app.OnNewWorkbook(wb)
            wb.Activate()
            Return wb
        End Function

        Friend Function NewBook() As WorkbookClass
            ' Takes the lowest BookN number not in use, so the number of a closed book comes back.
            ' Excel instead keeps counting up through the session.
            Dim n = 1
            While List.Any(Function(b) b.Name = "Book" & n)
                n += 1
            End While
            Return New WorkbookClass(_app, "Book" & n)
        End Function

        ''' <summary>Reads a workbook file (format at the top of this file); raises WorkbookOpen and WorkbookActivate.</summary>
        Public Function Open(Filename As String) As Workbook Implements Workbooks.Open
            If Not File.Exists(Filename) Then Throw Grid.Fail("'" & Filename & "' could not be found.")
            Dim wb As New WorkbookClass(_app, Path.GetFileName(Filename)) With {.Path = Path.GetFullPath(Filename)}
            ' Only the text format of this stub is read, whatever the file extension. Excel reads
            ' its own workbook formats.
            wb.Load(File.ReadAllLines(Filename, Encoding.UTF8))
            List.Add(wb)
            _app.OnWorkbookOpen(wb)
            wb.Activate()
            Return wb
        End Function
    End Class

    Public Class WorkbookClass
        Implements Workbook
        Friend ReadOnly App As ApplicationClass
        Private _name As String
        Friend Path As String
        Friend ReadOnly SheetList As New List(Of WorksheetClass)
        Friend ReadOnly NameList As New NamesClass(Me)
        Friend Active As WorksheetClass

        Friend Sub New(app As ApplicationClass, name As String)
            Me.App = app
            _name = name
        End Sub

        Public ReadOnly Property Name As String Implements Workbook.Name
            Get
                Return _name
            End Get
        End Property

        Public ReadOnly Property FullName As String Implements Workbook.FullName
            Get
                Return If(Path, _name)
            End Get
        End Property

        Public ReadOnly Property Worksheets As Sheets Implements Workbook.Worksheets
            Get
                Return New SheetsClass(Me)
            End Get
        End Property

        Public ReadOnly Property Names As Names Implements Workbook.Names
            Get
                Return NameList
            End Get
        End Property

        ''' <summary>Makes this the active workbook and raises WorkbookActivate when it was not.</summary>
        Friend Sub Activate()
            If App.ActiveBook Is Me Then Return
            App.ActiveBook = Me
            App.OnWorkbookActivate(Me)
        End Sub

        Public Sub Save() Implements Workbook.Save
            If Path Is Nothing Then Throw Grid.Fail("The workbook has no file yet: use SaveAs.")
            File.WriteAllLines(Path, Dump(), New UTF8Encoding(False))
        End Sub

        Public Sub SaveAs(Filename As Object) Implements Workbook.SaveAs
            ' Only a file name is taken, and the text format is always written whatever the
            ' extension. Excel's SaveAs also takes a file format and further arguments.
            Path = IO.Path.GetFullPath(CStr(Filename))
            _name = IO.Path.GetFileName(Path)
            Save()
        End Sub

        Friend Function AddSheet(name As String, Optional index As Integer = -1) As WorksheetClass
            Dim sh As New WorksheetClass(Me, name)
            SheetList.Insert(If(index < 0, SheetList.Count, index), sh)
            If Active Is Nothing Then Active = sh
            Return sh
        End Function

        Friend Function FindSheet(name As String) As WorksheetClass
            Return SheetList.FirstOrDefault(Function(s) String.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
        End Function

        Friend Function UniqueSheetName(baseName As String) As String
            Dim n = 2
            While FindSheet(baseName & " (" & n & ")") IsNot Nothing
                n += 1
            End While
            Return baseName & " (" & n & ")"
        End Function

        ''' <summary>Reads "Sheet1!$B$3", "B3:D5", "C:C", a defined name or "Sheet1!Name", against a
        ''' sheet; Nothing when it names nothing.</summary>
        Friend Function Resolve(text As String, context As WorksheetClass) As RangeClass
            text = text.Trim()
            If text.StartsWith("=") Then text = text.Substring(1).Trim()
            If text = "" Then Return Nothing
            If text.Contains(",") Then
                Dim parts = text.Split(","c).Select(Function(p) Resolve(p, context)).ToList()
                If parts.Any(Function(p) p Is Nothing OrElse p.Sheet IsNot parts(0).Sheet) Then Return Nothing
                Return New RangeClass(parts(0).Sheet, parts.SelectMany(Function(p) p.AreaList))
            End If
            Dim sh = context
            Dim bang = text.LastIndexOf("!"c)
            If bang >= 0 Then
                sh = FindSheet(text.Substring(0, bang).Trim("'"c))
                If sh Is Nothing Then Return Nothing
                text = text.Substring(bang + 1)
            End If
            Dim a As Area
            If Grid.ParseArea(text, a) Then Return If(sh Is Nothing, Nothing, New RangeClass(sh, a))
            Dim n = NameList.Find(text, sh)
            If n Is Nothing Then Return Nothing
            Return n.Target()
        End Function

        Friend Sub Load(lines As IEnumerable(Of String))
            Dim names As New List(Of String())
            For Each raw In lines
                Dim line = raw.TrimEnd(ChrW(13))
                If line.Trim() = "" OrElse line.StartsWith("#") Then Continue For
                Dim f = line.Split(ControlChars.Tab)
                Dim bang = f(0).LastIndexOf("!"c)
                If bang < 0 Then
                    names.Add(f)
                    Continue For
                End If
                Dim sheetName = f(0).Substring(0, bang)
                Dim sh = If(FindSheet(sheetName), AddSheet(sheetName))
                Dim local = f(0).Substring(bang + 1)
                Dim a As Area
                If local = "" Then Continue For
                If Not Grid.ParseArea(local, a) Then
                    names.Add(f)
                ElseIf a.WholeColumns OrElse a.WholeRows Then
                    For i = If(a.WholeColumns, a.C1, a.R1) To If(a.WholeColumns, a.C2, a.R2)
                        ReadFormat(If(f.Length > 1, f(1), ""), sh.Line(a.WholeColumns, i, True), Nothing)
                    Next
                Else
                    sh.PutInput(a.R1, a.C1, Unescape(If(f.Length > 1, f(1), "")))
                    If f.Length > 2 AndAlso f(2) <> "" Then
                        Dim cd = sh.Cell(a.R1, a.C1, True)
                        ReadFormat(f(2), Nothing, cd)
                    End If
                    If f.Length > 3 Then sh.Cell(a.R1, a.C1, True).Note = New CommentClass(Unescape(f(3)))
                End If
            Next
            If SheetList.Count = 0 Then AddSheet("Sheet1")
            For Each f In names
                NameList.Add(f(0), If(f.Length > 1, f(1), ""))
            Next
        End Sub

        Private Shared Sub ReadFormat(text As String, line As LineData, cell As CellData)
            For Each token In text.Split(" "c).Where(Function(t) t <> "")
                Dim kv = token.Split("="c)
                If kv(0) = "hidden" AndAlso line IsNot Nothing Then
                    line.Hidden = True
                ElseIf kv(0) = "outline" AndAlso line IsNot Nothing Then
                    line.Level = Integer.Parse(kv(1))
                Else
                    Dim slot = Array.IndexOf(StyleData.Keys, kv(0))
                    If slot < 0 OrElse kv.Length < 2 Then Throw New FormatException("Unknown format '" & token & "'")
                    Dim v As Object
                    If slot = StyleData.FontColor OrElse slot = StyleData.Fill Then
                        v = If(kv(1) = "none", -4142, Grid.HexToOle(kv(1)))
                    ElseIf slot = StyleData.Bold OrElse slot = StyleData.Italic Then
                        v = kv(1) = "1"
                    Else
                        v = Integer.Parse(kv(1))
                    End If
                    Dim style = If(line IsNot Nothing, line.Style, cell.Style)
                    If style Is Nothing Then style = New StyleData()
                    style.Values(slot) = v
                    If line IsNot Nothing Then line.Style = style Else cell.Style = style
                End If
            Next
        End Sub

        Friend Shared Function WriteFormat(line As LineData, style As StyleData) As String
            Dim tokens As New List(Of String)
            If line IsNot Nothing AndAlso line.Level > 1 Then tokens.Add("outline=" & line.Level)
            If line IsNot Nothing AndAlso line.Hidden Then tokens.Add("hidden")
            If style IsNot Nothing Then
                For slot = 0 To StyleData.Keys.Length - 1
                    Dim v = style.Values(slot)
                    If v Is Nothing Then Continue For
                    Dim text As String
                    If slot = StyleData.FontColor OrElse slot = StyleData.Fill Then
                        text = If(CInt(v) = -4142, "none", Grid.OleToHex(CInt(v)))
                    ElseIf TypeOf v Is Boolean Then
                        text = If(CBool(v), "1", "0")
                    Else
                        text = CInt(v).ToString()
                    End If
                    tokens.Add(StyleData.Keys(slot) & "=" & text)
                Next
            End If
            Return String.Join(" ", tokens)
        End Function

        Private Shared Function Escape(s As String) As String
            Return s.Replace("\", "\\").Replace(ControlChars.Tab, "\t").Replace(ControlChars.Lf, "\n").Replace(ControlChars.Cr, "\r")
        End Function

        Private Shared Function Unescape(s As String) As String
            Return Text.RegularExpressions.Regex.Replace(s, "\\(.)", Function(m) If(m.Groups(1).Value = "t", ControlChars.Tab, If(m.Groups(1).Value = "n", ControlChars.Lf, If(m.Groups(1).Value = "r", ControlChars.Cr, m.Groups(1).Value))))
        End Function

        ''' <summary>The workbook in the file format at the top of this file.</summary>
        Friend Function Dump() As List(Of String)
            Dim out As New List(Of String)
            For Each sh In SheetList
                out.Add(sh.Name & "!")
                For Each isCol In {True, False}
                    Dim lines = If(isCol, sh.ColLines, sh.RowLines)
                    For Each i In lines.Keys.OrderBy(Function(k) k)
                        Dim fmt = WriteFormat(lines(i), lines(i).Style)
                        If fmt <> "" Then out.Add(sh.Name & "!" & If(isCol, New Area(1, i, Grid.MaxRows, i), New Area(i, 1, i, Grid.MaxCols)).Address(False, False) & ControlChars.Tab & fmt)
                    Next
                Next
                For Each k In sh.Data.Keys.OrderBy(Function(x) x)
                    Dim cd = sh.Data(k)
                    Dim text As String
                    If cd.Formula IsNot Nothing Then
                        text = cd.Formula
                    ElseIf TypeOf cd.Value Is String Then
                        Dim s = CStr(cd.Value)
                        text = If(TypeOf Grid.ToConstant(s) Is String AndAlso Not s.StartsWith("=") AndAlso Not s.StartsWith("'"), s, "'" & s)
                    ElseIf TypeOf cd.Value Is Double Then
                        text = CDbl(cd.Value).ToString("R", Globalization.CultureInfo.InvariantCulture)
                    Else
                        text = Grid.ToText(cd.Value)
                    End If
                    Dim line = sh.Name & "!" & Grid.ColName(Grid.KeyCol(k)) & Grid.KeyRow(k) & ControlChars.Tab & Escape(text)
                    Dim fmt = WriteFormat(Nothing, cd.Style)
                    If fmt <> "" OrElse cd.Note IsNot Nothing Then line &= ControlChars.Tab & fmt
                    If cd.Note IsNot Nothing Then line &= ControlChars.Tab & Escape(cd.Note.Body)
                    out.Add(line)
                Next
            Next
            For Each n In NameList.List
                out.Add(If(n.Scope Is Nothing, "", n.Scope.Name & "!") & n.Name & ControlChars.Tab & CStr(n.RefersTo))
            Next
            Return out
        End Function
    End Class

    Public Class SheetsClass
        Implements Sheets
        Private ReadOnly _book As WorkbookClass

        Friend Sub New(book As WorkbookClass)
            _book = book
        End Sub

        Default Public ReadOnly Property Item(Index As Object) As Object Implements Sheets.Item
            Get
                If TypeOf Index Is String Then
                    Dim sh = _book.FindSheet(CStr(Index))
                    If sh Is Nothing Then Throw Grid.Fail("No sheet '" & CStr(Index) & "'.")
                    Return sh
                End If
                Return _book.SheetList(Grid.ToInt(Index) - 1)
            End Get
        End Property
    End Class

    Public Class NamesClass
        Implements Names
        Private ReadOnly _book As WorkbookClass
        Friend ReadOnly List As New List(Of NameClass)

        Friend Sub New(book As WorkbookClass)
            _book = book
        End Sub

        ''' <summary>Defines (or redefines) a name. "Sheet1!Name" is the sheet's own name. RefersTo is a
        ''' range or a text such as "=Sheet1!$B$3", read against the active sheet.</summary>
        Public Function Add(Optional Name As Object = Nothing, Optional RefersTo As Object = Nothing) As Name Implements Names.Add
            Dim text = CStr(Name)
            Dim scope As WorksheetClass = Nothing
            Dim bang = text.LastIndexOf("!"c)
            If bang >= 0 Then
                scope = _book.FindSheet(text.Substring(0, bang).Trim("'"c))
                If scope Is Nothing Then Throw Grid.Fail("No sheet for the name '" & text & "'.")
                text = text.Substring(bang + 1)
            End If
            If text = "" Then Throw Grid.Fail("A name cannot be empty.")
            Dim n As New NameClass(text, scope)
            Dim r = TryCast(RefersTo, RangeClass)
            If r Is Nothing AndAlso TypeOf RefersTo Is String Then r = _book.Resolve(CStr(RefersTo), If(scope, _book.Active))
            If r IsNot Nothing Then
                n.Sheet = r.Sheet
                n.Areas.AddRange(r.AreaList)
            Else
                n.Formula = If(TryCast(RefersTo, String), "")
            End If
            List.RemoveAll(Function(x) x.Scope Is scope AndAlso String.Equals(x.Name, text, StringComparison.OrdinalIgnoreCase))
            List.Add(n)
            Return n
        End Function

        ''' <summary>The sheet's own name first, then the workbook's.</summary>
        Friend Function Find(text As String, sheet As WorksheetClass) As NameClass
            Return If(List.FirstOrDefault(Function(x) x.Scope IsNot Nothing AndAlso x.Scope Is sheet AndAlso String.Equals(x.Name, text, StringComparison.OrdinalIgnoreCase)),
                      List.FirstOrDefault(Function(x) x.Scope Is Nothing AndAlso String.Equals(x.Name, text, StringComparison.OrdinalIgnoreCase)))
        End Function
    End Class

    Public Class NameClass
        Implements Name
        Private ReadOnly _name As String
        Friend ReadOnly Scope As WorksheetClass
        ''' <summary>The cells named, or Nothing and a Formula when the name is not a reference.</summary>
        Friend Sheet As WorksheetClass
        Friend ReadOnly Areas As New List(Of Area)
        Friend Formula As String

        Friend Sub New(name As String, scope As WorksheetClass)
            _name = name
            Me.Scope = scope
        End Sub

        Public ReadOnly Property Name As String Implements Name.Name
            Get
                Return _name
            End Get
        End Property

        Public ReadOnly Property RefersTo As Object Implements Name.RefersTo
            Get
                If Sheet Is Nothing Then Return Formula
                Dim quoted = If(Sheet.Name.Contains(" "), "'" & Sheet.Name & "'", Sheet.Name)
                Return "=" & String.Join(",", Areas.Select(Function(a) quoted & "!" & a.Address(True, True)))
            End Get
        End Property

        Friend Function Target() As RangeClass
            If Sheet IsNot Nothing Then Return New RangeClass(Sheet, Areas)
            Return Nothing
        End Function
    End Class

End Namespace
