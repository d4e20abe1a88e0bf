' Stand-in of the host program (Excel): Range and the objects it hands out (Areas, Font,
' Interior, Comment, Shape), working on the in-memory sheet of Workbook.vb.
' Members the add-in reaches late-bound (through dynamic) are public on the classes too.
Imports System.Collections
Imports System.Collections.Generic
Imports System.Linq
Imports System.Text.RegularExpressions

Namespace Microsoft.Office.Interop.Excel

    Public Class RangeClass
        Implements Range

        Friend Const ModeCells = 0, ModeRows = 1, ModeColumns = 2
        Friend ReadOnly Sheet As WorksheetClass
        Friend ReadOnly AreaList As List(Of Area)
        ''' <summary>Whether the range was taken as rows (Rows, EntireRow) or columns; kept by Offset and Resize.</summary>
        Friend ReadOnly Mode As Integer

        Friend Sub New(sheet As WorksheetClass, areas As IEnumerable(Of Area), Optional mode As Integer = ModeCells)
            Me.Sheet = sheet
            AreaList = New List(Of Area)(areas)
            Me.Mode = mode
        End Sub

        Friend Sub New(sheet As WorksheetClass, a As Area, Optional mode As Integer = ModeCells)
            Me.New(sheet, {a}, mode)
        End Sub

        Private ReadOnly Property First As Area
            Get
                Return AreaList(0)
            End Get
        End Property

        Private Function WithMode(mode As Integer) As RangeClass
            Return New RangeClass(Sheet, AreaList, mode)
        End Function

        ''' <summary>1 when the range stands for rows, 2 for columns, 0 for plain cells.</summary>
        Private Function LineKind() As Integer
            If Mode = ModeRows Then Return 1
            If Mode = ModeColumns Then Return 2
            If AreaList.All(Function(a) a.WholeColumns) Then Return 2
            If AreaList.All(Function(a) a.WholeRows) Then Return 1
            Return 0
        End Function

        Private Iterator Function Lines(kind As Integer) As IEnumerable(Of Integer)
            Dim seen As New HashSet(Of Integer)
            For Each a In AreaList
                For i = If(kind = 2, a.C1, a.R1) To If(kind = 2, a.C2, a.R2)
                    If seen.Add(i) Then Yield i
                Next
            Next
        End Function

        Friend Iterator Function CellKeys() As IEnumerable(Of Long)
            Dim seen As New HashSet(Of Long)
            For Each a In AreaList
                For r = a.R1 To a.R2
                    For c = a.C1 To a.C2
                        Dim k = Grid.Key(r, c)
                        If seen.Add(k) Then Yield k
                    Next
                Next
            Next
        End Function

        ''' <summary>Stored cells inside the range (cheap even for whole columns).</summary>
        Friend Function StoredCells() As List(Of KeyValuePair(Of Long, CellData))
            Return Sheet.Data.Where(Function(p) AreaList.Any(Function(a) a.Contains(Grid.KeyRow(p.Key), Grid.KeyCol(p.Key)))).ToList()
        End Function

        Friend ReadOnly Property CellCount As Long
            Get
                Return AreaList.Sum(Function(a) CLng(a.Rows) * a.Cols)
            End Get
        End Property

        Public ReadOnly Property Worksheet As Worksheet Implements Range.Worksheet
            Get
                Return Sheet
            End Get
        End Property

        Default Public ReadOnly Property Item(RowIndex As Object, Optional ColumnIndex As Object = Nothing) As Object Implements Range._Default, Range.Item
            Get
                Dim a = First
                ' A string index fails in ToInt here, while Excel also takes a column letter, as
                ' in Columns("B").
                Dim i = Grid.ToInt(RowIndex)
                If Mode = ModeRows Then Return Checked(New Area(a.R1 + i - 1, a.C1, a.R1 + i - 1, a.C2), ModeRows)
                If Mode = ModeColumns Then Return Checked(New Area(a.R1, a.C1 + i - 1, a.R2, a.C1 + i - 1), ModeColumns)
                Dim r, c As Integer
                If Grid.IsMissing(ColumnIndex) Then
                    r = a.R1 + (i - 1) \ a.Cols
                    c = a.C1 + (i - 1) Mod a.Cols
                Else
                    r = a.R1 + i - 1
                    c = a.C1 + Grid.ToInt(ColumnIndex) - 1
                End If
                Return Checked(New Area(r, c, r, c), ModeCells)
            End Get
        End Property

        Private Function Checked(a As Area, mode As Integer) As RangeClass
            If a.R1 < 1 OrElse a.C1 < 1 OrElse a.R2 > Grid.MaxRows OrElse a.C2 > Grid.MaxCols Then Throw Grid.Fail("The reference lies outside the sheet.")
            Return New RangeClass(Sheet, a, mode)
        End Function

        Public ReadOnly Property Cells As Range Implements Range.Cells
            Get
                Return WithMode(ModeCells)
            End Get
        End Property

        Public ReadOnly Property Rows As Range Implements Range.Rows
            Get
                Return WithMode(ModeRows)
            End Get
        End Property

        Public ReadOnly Property Columns As Range Implements Range.Columns
            Get
                Return WithMode(ModeColumns)
            End Get
        End Property

        Public ReadOnly Property EntireRow As Range Implements Range.EntireRow
            Get
                Return New RangeClass(Sheet, Grid.Normalize(AreaList.Select(Function(a) New Area(a.R1, 1, a.R2, Grid.MaxCols))), ModeRows)
            End Get
        End Property

        Public ReadOnly Property EntireColumn As Range Implements Range.EntireColumn
            Get
                Return New RangeClass(Sheet, Grid.Normalize(AreaList.Select(Function(a) New Area(1, a.C1, Grid.MaxRows, a.C2))), ModeColumns)
            End Get
        End Property

        ''' <summary>The block of filled cells around the first cell, bounded by empty rows and columns.</summary>
        Public ReadOnly Property CurrentRegion As Range Implements Range.CurrentRegion
            Get
                Dim rect = New Area(First.R1, First.C1, First.R1, First.C1)
                Dim filled = Sheet.Data.Where(Function(p) Not p.Value.IsEmpty).Select(Function(p) p.Key).ToList()
                Dim grown = True
                While grown
                    grown = False
                    For Each k In filled
                        Dim r = Grid.KeyRow(k), c = Grid.KeyCol(k)
                        If Not rect.Contains(r, c) AndAlso r >= rect.R1 - 1 AndAlso r <= rect.R2 + 1 AndAlso c >= rect.C1 - 1 AndAlso c <= rect.C2 + 1 Then
                            rect = New Area(Math.Min(rect.R1, r), Math.Min(rect.C1, c), Math.Max(rect.R2, r), Math.Max(rect.C2, c))
                            grown = True
                        End If
                    Next
                End While
                Return New RangeClass(Sheet, rect)
            End Get
        End Property

        Public ReadOnly Property Areas As Areas Implements Range.Areas
            Get
                Return New AreasClass(AreaList.Select(Function(a) New RangeClass(Sheet, a)).ToList())
            End Get
        End Property

        Public ReadOnly Property Row As Integer Implements Range.Row
            Get
                Return First.R1
            End Get
        End Property

        Public ReadOnly Property Column As Integer Implements Range.Column
            Get
                Return First.C1
            End Get
        End Property

        ''' <summary>Cells, or rows/columns of the first area when taken as rows or columns.</summary>
        Public ReadOnly Property Count As Integer Implements Range.Count
            Get
                If Mode = ModeRows Then Return First.Rows
                If Mode = ModeColumns Then Return First.Cols
                Dim n = CellCount
                If n > Integer.MaxValue Then Throw New OverflowException("Range.Count")
                Return CInt(n)
            End Get
        End Property

        Private ReadOnly Property IOffset(Optional RowOffset As Object = Nothing, Optional ColumnOffset As Object = Nothing) As Range Implements Range.Offset
            Get
                Return OffsetBy(RowOffset, ColumnOffset)
            End Get
        End Property

        ''' <summary>Offset[r, c] for callers that reach the range late-bound.</summary>
        Public ReadOnly Property Offset As RangeIndexer
            Get
                ' Read late-bound without brackets, Offset gives this indexer and not a range;
                ' Excel's Offset with no arguments gives a range over the same cells.
                Return New RangeIndexer(AddressOf OffsetBy)
            End Get
        End Property

        Private Function OffsetBy(RowOffset As Object, ColumnOffset As Object) As Range
            Dim dr = If(Grid.IsMissing(RowOffset), 0, Grid.ToInt(RowOffset))
            Dim dc = If(Grid.IsMissing(ColumnOffset), 0, Grid.ToInt(ColumnOffset))
            Dim moved As New List(Of Area)
            For Each a In AreaList
                moved.Add(Checked(New Area(a.R1 + dr, a.C1 + dc, a.R2 + dr, a.C2 + dc), Mode).First)
            Next
            Return New RangeClass(Sheet, moved, Mode)
        End Function

        Private ReadOnly Property IResize(Optional RowSize As Object = Nothing, Optional ColumnSize As Object = Nothing) As Range Implements Range.Resize
            Get
                Return ResizeTo(RowSize, ColumnSize)
            End Get
        End Property

        ''' <summary>Resize[r, c] for callers that reach the range late-bound.</summary>
        Public ReadOnly Property Resize As RangeIndexer
            Get
                ' As with Offset, reading Resize late-bound without brackets yields the indexer
                ' rather than a range, unlike Excel.
                Return New RangeIndexer(AddressOf ResizeTo)
            End Get
        End Property

        Private Function ResizeTo(RowSize As Object, ColumnSize As Object) As Range
            Dim a = First
            Dim rows = If(Grid.IsMissing(RowSize), a.Rows, Grid.ToInt(RowSize))
            Dim cols = If(Grid.IsMissing(ColumnSize), a.Cols, Grid.ToInt(ColumnSize))
            If rows < 1 OrElse cols < 1 Then Throw Grid.Fail("Resize needs at least one row and one column.")
            Return Checked(New Area(a.R1, a.C1, a.R1 + rows - 1, a.C1 + cols - 1), Mode)
        End Function

        Private ReadOnly Property IAddress(Optional RowAbsolute As Object = Nothing, Optional ColumnAbsolute As Object = Nothing, Optional ReferenceStyle As XlReferenceStyle = XlReferenceStyle.xlA1, Optional External As Object = Nothing, Optional RelativeTo As Object = Nothing) As String Implements Range.Address
            Get
                Return get_Address(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo)
            End Get
        End Property

        Public Function get_Address(Optional RowAbsolute As Object = Nothing, Optional ColumnAbsolute As Object = Nothing, Optional ReferenceStyle As XlReferenceStyle = XlReferenceStyle.xlA1, Optional External As Object = Nothing, Optional RelativeTo As Object = Nothing) As String
            Dim ra = Grid.IsMissing(RowAbsolute) OrElse Grid.ToBool(RowAbsolute)
            Dim ca = Grid.IsMissing(ColumnAbsolute) OrElse Grid.ToBool(ColumnAbsolute)
            Dim s = String.Join(",", AreaList.Select(Function(a) a.Address(ra, ca)))
            If Not Grid.IsMissing(External) AndAlso Grid.ToBool(External) Then s = "[" & Sheet.Book.Name & "]" & Sheet.Name & "!" & s
            Return s
        End Function

        ' ---- values ----

        Private Property IValue(Optional RangeValueDataType As Object = Nothing) As Object Implements Range.Value
            Get
                ' RangeValueDataType is ignored and Value reads the same as Value2, so a cell
                ' written from a DateTime, which ToConstant turns into an OLE serial number, reads
                ' back as a Double; Excel's Value gives a Date for a date-formatted cell.
                Return Value
            End Get
            Set(v As Object)
                Value = v
            End Set
        End Property

        ''' <summary>One cell gives its value; more give a 1-based array of the first area.</summary>
        Public Property Value As Object Implements Range.Value2
            Get
                Return Read(Function(r, c) Sheet.ValueAt(r, c, 0))
            End Get
            Set(v As Object)
                Write(v)
            End Set
        End Property

        Public Property Formula As Object Implements Range.Formula
            Get
                Return Read(Function(r, c) Sheet.FormulaAt(r, c))
            End Get
            Set(v As Object)
                Write(v)
            End Set
        End Property

        Public Property Value2 As Object
            Get
                Return Value
            End Get
            Set(v As Object)
                Value = v
            End Set
        End Property

        Private Function Read(f As Func(Of Integer, Integer, Object)) As Object
            Dim a = First
            If a.Rows = 1 AndAlso a.Cols = 1 Then Return f(a.R1, a.C1)
            Dim arr = Array.CreateInstance(GetType(Object), {a.Rows, a.Cols}, {1, 1})
            For Each p In StoredCells()
                Dim r = Grid.KeyRow(p.Key), c = Grid.KeyCol(p.Key)
                If a.Contains(r, c) Then arr.SetValue(f(r, c), r - a.R1 + 1, c - a.C1 + 1)
            Next
            Return arr
        End Function

        Private Sub Write(v As Object)
            Dim arr = TryCast(v, Array)
            If arr IsNot Nothing AndAlso Not TypeOf v Is String Then
                Dim a = First
                Dim two = arr.Rank = 2
                Dim rows = If(two, arr.GetLength(0), 1), cols = If(two, arr.GetLength(1), arr.GetLength(0))
                ' Only the overlap of the array and the first area is written, and the other cells
                ' keep their contents; Excel fills cells beyond a smaller array with #N/A and
                ' repeats a one-dimensional array down every row, where here it fills only the
                ' first row.
                For i = 0 To Math.Min(rows, a.Rows) - 1
                    For j = 0 To Math.Min(cols, a.Cols) - 1
                        Dim item = If(two, arr.GetValue(arr.GetLowerBound(0) + i, arr.GetLowerBound(1) + j), arr.GetValue(arr.GetLowerBound(0) + j))
                        Sheet.PutInput(a.R1 + i, a.C1 + j, item)
                    Next
                Next
                Return
            End If
            If v Is Nothing OrElse (TypeOf v Is String AndAlso CStr(v) = "") Then
                For Each p In StoredCells()
                    Sheet.PutInput(Grid.KeyRow(p.Key), Grid.KeyCol(p.Key), Nothing)
                Next
                Return
            End If
            For Each k In CellKeys()
                Sheet.PutInput(Grid.KeyRow(k), Grid.KeyCol(k), v)
            Next
        End Sub

        ''' <summary>The shown text when every cell of the first area shows the same; else Nothing.</summary>
        Public ReadOnly Property Text As Object Implements Range.Text
            Get
                Dim a = First
                Dim texts As New HashSet(Of String)
                Dim n = 0L
                For Each p In StoredCells()
                    If a.Contains(Grid.KeyRow(p.Key), Grid.KeyCol(p.Key)) Then
                        texts.Add(Grid.ToText(Sheet.ValueAt(Grid.KeyRow(p.Key), Grid.KeyCol(p.Key), 0)))
                        n += 1
                    End If
                Next
                If n < CLng(a.Rows) * a.Cols Then texts.Add("")
                Return If(texts.Count = 1, texts.First(), Nothing)
            End Get
        End Property

        Public Function ClearContents() As Object Implements Range.ClearContents
            Write(Nothing)
            Return True
        End Function

        ' ---- rows and columns ----

        Private Function LinesOf(kind As Integer, what As String) As IEnumerable(Of LineData)
            If kind = 0 Then Throw Grid.Fail("Unable to get the " & what & " property of the Range class: the range is not whole rows or columns.")
            Return Lines(kind).Select(Function(i) Sheet.Line(kind = 2, i, False))
        End Function

        Private Shared Function Same(Of T)(values As IEnumerable(Of T)) As Object
            Dim d = values.Distinct().ToList()
            Return If(d.Count = 1, CObj(d(0)), Nothing)
        End Function

        Public Property Hidden As Object Implements Range.Hidden
            Get
                Return Same(LinesOf(LineKind(), "Hidden").Select(Function(l) l.Hidden))
            End Get
            Set(v As Object)
                Dim kind = LineKind()
                If kind = 0 Then Throw Grid.Fail("Unable to set the Hidden property of the Range class: the range is not whole rows or columns.")
                Dim h = Grid.ToBool(v)
                Dim known = If(kind = 2, Sheet.ColLines, Sheet.RowLines)
                For Each i In Lines(kind)
                    If h OrElse known.ContainsKey(i) Then Sheet.Line(kind = 2, i, True).Hidden = h
                Next
            End Set
        End Property

        Public Property OutlineLevel As Object Implements Range.OutlineLevel
            Get
                Return Same(LinesOf(LineKind(), "OutlineLevel").Select(Function(l) l.Level))
            End Get
            Set(v As Object)
                Dim kind = LineKind()
                If kind = 0 Then Throw Grid.Fail("Unable to set the OutlineLevel property of the Range class: the range is not whole rows or columns.")
                Dim level = Grid.ToInt(v)
                If level < 1 OrElse level > 8 Then Throw Grid.Fail("OutlineLevel must be 1 to 8.")
                For Each i In Lines(kind)
                    Sheet.Line(kind = 2, i, True).Level = level
                Next
            End Set
        End Property

        ''' <summary>True when the first row (column) heads a group: the next one below (right) is deeper.
        ''' The sheets keep their summary rows above and summary columns left of the detail.</summary>
        Public ReadOnly Property Summary As Object Implements Range.Summary
            Get
                ' Excel decides by the sheet's Outline.SummaryRow and SummaryColumn settings,
                ' which by default put summaries below and right of the detail; this stub always
                ' compares with the next row or column.
                Dim kind = LineKind()
                If kind = 0 Then Throw Grid.Fail("Unable to get the Summary property of the Range class.")
                Dim i = If(kind = 2, First.C1, First.R1)
                If i >= If(kind = 2, Grid.MaxCols, Grid.MaxRows) Then Return False
                Return Sheet.Line(kind = 2, i + 1, False).Level > Sheet.Line(kind = 2, i, False).Level
            End Get
        End Property

        ' ---- formats ----

        Friend Function GetStyle(slot As Integer) As Object
            Dim a = First
            Dim values As New List(Of Object)
            Dim n = 0L
            For Each p In StoredCells()
                Dim r = Grid.KeyRow(p.Key), c = Grid.KeyCol(p.Key)
                If a.Contains(r, c) Then
                    values.Add(Sheet.StyleAt(r, c, slot))
                    n += 1
                End If
            Next
            If n < CLng(a.Rows) * a.Cols Then values.Add(Sheet.StyleAt(If(a.WholeColumns, 0, a.R1), If(a.WholeRows, 0, a.C1), slot))
            Return Same(values)
        End Function

        Friend Sub SetStyle(slot As Integer, v As Object)
            For Each a In AreaList
                If a.WholeColumns OrElse a.WholeRows Then
                    For i = If(a.WholeColumns, a.C1, a.R1) To If(a.WholeColumns, a.C2, a.R2)
                        Dim line = Sheet.Line(a.WholeColumns, i, True)
                        If line.Style Is Nothing Then line.Style = New StyleData()
                        line.Style.Values(slot) = v
                    Next
                    For Each p In Sheet.Data
                        If p.Value.Style IsNot Nothing AndAlso a.Contains(Grid.KeyRow(p.Key), Grid.KeyCol(p.Key)) Then p.Value.Style.Values(slot) = v
                    Next
                Else
                    For r = a.R1 To a.R2
                        For c = a.C1 To a.C2
                            Dim cd = Sheet.Cell(r, c, True)
                            If cd.Style Is Nothing Then cd.Style = New StyleData()
                            cd.Style.Values(slot) = v
                        Next
                    Next
                End If
            Next
        End Sub

        Public ReadOnly Property Font As Font Implements Range.Font
            Get
                Return New FontClass(Me)
            End Get
        End Property

        Public ReadOnly Property Interior As Interior Implements Range.Interior
            Get
                Return New InteriorClass(Me)
            End Get
        End Property

        Public Property HorizontalAlignment As Object Implements Range.HorizontalAlignment
            Get
                Return GetStyle(StyleData.HAlign)
            End Get
            Set(v As Object)
                SetStyle(StyleData.HAlign, Grid.ToInt(v))
            End Set
        End Property

        Public Property VerticalAlignment As Object Implements Range.VerticalAlignment
            Get
                Return GetStyle(StyleData.VAlign)
            End Get
            Set(v As Object)
                SetStyle(StyleData.VAlign, Grid.ToInt(v))
            End Set
        End Property

        Public Function ClearFormats() As Object Implements Range.ClearFormats
            For Each a In AreaList
                If a.WholeColumns OrElse a.WholeRows Then
                    For i = If(a.WholeColumns, a.C1, a.R1) To If(a.WholeColumns, a.C2, a.R2)
                        Sheet.Line(a.WholeColumns, i, True).Style = Nothing
                    Next
                End If
            Next
            For Each p In StoredCells()
                p.Value.Style = Nothing
            Next
            Sheet.Prune()
            Return True
        End Function

        ' ---- comments ----

        Public ReadOnly Property Comment As Comment Implements Range.Comment
            Get
                Dim cd = Sheet.Cell(First.R1, First.C1, False)
                Return If(cd Is Nothing, Nothing, cd.Note)
            End Get
        End Property

        Public Function AddComment(Optional Text As Object = Nothing) As Comment Implements Range.AddComment
            Dim cd = Sheet.Cell(First.R1, First.C1, True)
            If cd.Note IsNot Nothing Then Throw Grid.Fail("The cell already has a comment.")
            cd.Note = New CommentClass(If(Grid.IsMissing(Text), "", CStr(Text)))
            Return cd.Note
        End Function

        Public Sub ClearComments() Implements Range.ClearComments
            For Each p In StoredCells()
                p.Value.Note = Nothing
            Next
            Sheet.Prune()
        End Sub

        ' ---- selection, copy and insert ----

        ''' <summary>Selects the range on the active sheet and raises SheetSelectionChange.</summary>
        Public Function [Select]() As Object Implements Range.Select
            If Sheet.Book.App.ActiveSheet IsNot Sheet Then Throw Grid.Fail("Select method of Range class failed: the sheet is not active.")
            Sheet.SetSelection(New RangeClass(Sheet, AreaList))
            Return True
        End Function

        ''' <summary>Puts the range on the clipboard; the next Insert inserts copies of it.</summary>
        Public Function Copy(Optional Destination As Object = Nothing) As Object Implements Range.Copy
            ' Excel's Copy with a Destination pastes straight into it; here any Destination
            ' throws.
            If Not Grid.IsMissing(Destination) Then Throw New NotImplementedException("Copy with a destination")
            Sheet.Book.App.Clipboard = Sheet.CopyColumns(First)
            Return True
        End Function

        ''' <summary>Inserts whole columns; with columns on the clipboard, the inserted ones are copies of them.</summary>
        Public Function Insert(Optional Shift As Object = Nothing, Optional CopyOrigin As Object = Nothing) As Object Implements Range.Insert
            Dim a = First
            ' Excel inserts cells for any range, shifting the rest by Shift; here only whole
            ' columns are accepted.
            If Not a.WholeColumns Then Throw New NotImplementedException("Insert of anything but whole columns")
            Dim app = Sheet.Book.App
            ' Shift and CopyOrigin are not read; in Excel, CopyOrigin picks whether inserted
            ' columns take their format from the left or the right neighbour.
            Sheet.InsertColumns(a.C1, a.Cols, app.Clipboard)
            app.Clipboard = Nothing
            Return True
        End Function

        ' ---- search ----

        Public Function Find(What As Object, Optional After As Object = Nothing, Optional LookIn As Object = Nothing, Optional LookAt As Object = Nothing, Optional SearchOrder As Object = Nothing, Optional SearchDirection As XlSearchDirection = XlSearchDirection.xlNext, Optional MatchCase As Object = Nothing, Optional MatchByte As Object = Nothing, Optional SearchFormat As Object = Nothing) As Range Implements Range.Find
            Dim s = Sheet.Book.App.Search
            s.What = Grid.ToText(What)
            If Not Grid.IsMissing(LookIn) Then s.LookIn = CType(Grid.ToInt(LookIn), XlFindLookIn)
            If Not Grid.IsMissing(LookAt) Then s.LookAt = CType(Grid.ToInt(LookAt), XlLookAt)
            If Not Grid.IsMissing(SearchOrder) Then s.Order = CType(Grid.ToInt(SearchOrder), XlSearchOrder)
            If Not Grid.IsMissing(MatchCase) Then s.MatchCase = Grid.ToBool(MatchCase)
            ' MatchByte and SearchFormat are not read; Excel uses SearchFormat to match only cells
            ' with the format set in Application.FindFormat.
            s.Direction = SearchDirection
            Return Search(After)
        End Function

        Public Function FindNext(Optional After As Object = Nothing) As Range Implements Range.FindNext
            Return Search(After)
        End Function

        ''' <summary>The next matching cell after After (or the first cell), wrapping around. Looking in
        ''' values skips cells in hidden rows and columns, and a one-cell range searches the whole
        ''' sheet, as in Excel.</summary>
        Private Function Search(after As Object) As Range
            If CellCount = 1 Then Return CType(Sheet.Cells, RangeClass).Search(If(Grid.IsMissing(after), Me, after))
            Dim s = Sheet.Book.App.Search
            Dim pattern = "^" & Regex.Replace(s.What, "~[*?~]|[*?]|[^*?~]+|~", Function(m) If(m.Value = "*", ".*", If(m.Value = "?", ".", Regex.Escape(If(m.Value.Length = 2 AndAlso m.Value(0) = "~"c, m.Value.Substring(1), m.Value))))) & "$"
            If s.LookAt = XlLookAt.xlPart Then pattern = pattern.Substring(1, pattern.Length - 2)
            Dim rx As New Regex(pattern, If(s.MatchCase, RegexOptions.Singleline, RegexOptions.Singleline Or RegexOptions.IgnoreCase))
            Dim byCols = s.Order = XlSearchOrder.xlByColumns
            Dim hits = StoredCells().Where(Function(p) Not p.Value.IsEmpty).Select(Function(p) p.Key).Where(
                Function(k)
                    Dim r = Grid.KeyRow(k), c = Grid.KeyCol(k)
                    If s.LookIn = XlFindLookIn.xlValues AndAlso (Sheet.Line(False, r, False).Hidden OrElse Sheet.Line(True, c, False).Hidden) Then Return False
                    Dim t = If(s.LookIn = XlFindLookIn.xlValues, Grid.ToText(Sheet.ValueAt(r, c, 0)), CStr(Sheet.FormulaAt(r, c)))
                    Return t <> "" AndAlso rx.IsMatch(t)
                End Function).ToList()
            If hits.Count = 0 Then Return Nothing
            Dim order As Func(Of Long, Long) = Function(k) If(byCols, CLng(Grid.KeyCol(k)) * (Grid.MaxRows + 1L) + Grid.KeyRow(k), CLng(Grid.KeyRow(k)) * (Grid.MaxCols + 1L) + Grid.KeyCol(k))
            hits.Sort(Function(x, y) order(x).CompareTo(order(y)))
            Dim start = First
            Dim ar = TryCast(after, RangeClass)
            If ar IsNot Nothing Then start = ar.First
            Dim at = order(Grid.Key(start.R1, start.C1))
            Dim pick As Long
            If s.Direction = XlSearchDirection.xlPrevious Then
                Dim before = hits.Where(Function(k) order(k) < at).ToList()
                pick = If(before.Count > 0, before.Last(), hits.Last())
            Else
                Dim later = hits.Where(Function(k) order(k) > at).ToList()
                pick = If(later.Count > 0, later.First(), hits.First())
            End If
            Return New RangeClass(Sheet, New Area(Grid.KeyRow(pick), Grid.KeyCol(pick), Grid.KeyRow(pick), Grid.KeyCol(pick)))
        End Function

        ''' <summary>Constant cells of the range (of the used range for one cell, as in Excel); with
        ''' xlTextValues only those holding text.</summary>
        Public Function SpecialCells(Type As XlCellType, Optional Value As Object = Nothing) As Range Implements Range.SpecialCells
            Dim used = CType(Sheet.UsedRange, RangeClass)
            If CellCount = 1 AndAlso used.CellCount > 1 Then Return used.SpecialCells(Type, Value)
            ' Value is compared with xlTextValues for equality, so any other value, such as
            ' xlNumbers (1) or xlNumbers plus xlTextValues (3), yields every constant; Excel reads
            ' Value as flags and keeps only the numbers, text, logical values or errors they
            ' select.
            Dim textOnly = Not Grid.IsMissing(Value) AndAlso Grid.ToInt(Value) = XlSpecialCellsValue.xlTextValues
            ' Type is not read: every call gives constant cells whatever type is asked for, while
            ' Excel also selects blanks, formulas, visible cells and others.
            Dim found = StoredCells().Where(Function(p) p.Value.Formula Is Nothing AndAlso p.Value.Value IsNot Nothing AndAlso (Not textOnly OrElse TypeOf p.Value.Value Is String)).Select(Function(p) New Area(Grid.KeyRow(p.Key), Grid.KeyCol(p.Key), Grid.KeyRow(p.Key), Grid.KeyCol(p.Key))).ToList()
            If found.Count = 0 Then Throw Grid.Fail("No cells were found.")
            found.Sort(Function(x, y) If(x.R1 <> y.R1, x.R1.CompareTo(y.R1), x.C1.CompareTo(y.C1)))
            Return New RangeClass(Sheet, Grid.Normalize(found))
        End Function

        ''' <summary>Each cell, or each row (column) of a range taken as rows (columns).</summary>
        Public Iterator Function GetEnumerator() As IEnumerator Implements IEnumerable.GetEnumerator
            For Each a In AreaList
                If Mode = ModeRows Then
                    For r = a.R1 To a.R2
                        Yield New RangeClass(Sheet, New Area(r, a.C1, r, a.C2), ModeRows)
                    Next
                ElseIf Mode = ModeColumns Then
                    For c = a.C1 To a.C2
                        Yield New RangeClass(Sheet, New Area(a.R1, c, a.R2, c), ModeColumns)
                    Next
                Else
                    For r = a.R1 To a.R2
                        For c = a.C1 To a.C2
                            Yield New RangeClass(Sheet, New Area(r, c, r, c))
                        Next
                    Next
                End If
            Next
        End Function

        Public Overrides Function ToString() As String
            ' A real COM range has no such text; ToString on it gives the runtime type name.
            Return Sheet.Name & "!" & get_Address()
        End Function
    End Class

    ''' <summary>What a late-bound Offset or Resize gives: indexed by [rows, columns].</summary>
    Public Class RangeIndexer
        Private ReadOnly _f As Func(Of Object, Object, Range)

        Friend Sub New(f As Func(Of Object, Object, Range))
            _f = f
        End Sub

        Default Public ReadOnly Property Item(First As Object, Optional Second As Object = Nothing) As Range
            Get
                Return _f(First, Second)
            End Get
        End Property
    End Class

    Public Class AreasClass
        Implements Areas
        Private ReadOnly _items As List(Of RangeClass)

        Friend Sub New(items As List(Of RangeClass))
            _items = items
        End Sub

        Public ReadOnly Property Count As Integer Implements Areas.Count
            Get
                Return _items.Count
            End Get
        End Property

        Default Public ReadOnly Property Item(Index As Integer) As Range Implements Areas.Item
            Get
                ' An index outside 1 to Count raises the list's ArgumentOutOfRangeException, while
                ' Excel reports a bad index as a COMException.
                Return _items(Index - 1)
            End Get
        End Property

        Public Function GetEnumerator() As IEnumerator Implements IEnumerable.GetEnumerator
            Return _items.GetEnumerator()
        End Function
    End Class

    Public Class FontClass
        Implements Font
        Private ReadOnly _r As RangeClass

        Friend Sub New(r As RangeClass)
            _r = r
        End Sub

        ''' <summary>OLE colour (0x00BBGGRR), as a Double like Excel gives it.</summary>
        Public Property Color As Object Implements Font.Color
            Get
                Dim v = _r.GetStyle(StyleData.FontColor)
                Return If(v Is Nothing, Nothing, CObj(CDbl(CInt(v))))
            End Get
            Set(v As Object)
                _r.SetStyle(StyleData.FontColor, Grid.ToInt(v))
            End Set
        End Property

        Public Property Bold As Object Implements Font.Bold
            Get
                Return _r.GetStyle(StyleData.Bold)
            End Get
            Set(v As Object)
                _r.SetStyle(StyleData.Bold, Grid.ToBool(v))
            End Set
        End Property

        Public Property Italic As Object Implements Font.Italic
            Get
                Return _r.GetStyle(StyleData.Italic)
            End Get
            Set(v As Object)
                _r.SetStyle(StyleData.Italic, Grid.ToBool(v))
            End Set
        End Property

        ''' <summary>xlUnderlineStyleNone (-4142) or single (2); True sets single.</summary>
        Public Property Underline As Object Implements Font.Underline
            Get
                Return _r.GetStyle(StyleData.Underline)
            End Get
            Set(v As Object)
                _r.SetStyle(StyleData.Underline, If(TypeOf v Is Boolean, If(CBool(v), 2, -4142), Grid.ToInt(v)))
            End Set
        End Property
    End Class

    Public Class InteriorClass
        Implements Interior
        Private Shared ReadOnly Palette As Integer() = {&H0, &HFFFFFF, &HFF, &HFF00, &HFF0000, &HFFFF, &HFF00FF, &HFFFF00}
        Private ReadOnly _r As RangeClass

        Friend Sub New(r As RangeClass)
            _r = r
        End Sub

        ''' <summary>Fill colour (OLE), white when there is no fill.</summary>
        Public Property Color As Object Implements Interior.Color
            Get
                Dim v = _r.GetStyle(StyleData.Fill)
                If v Is Nothing Then Return Nothing
                Return CDbl(If(CInt(v) = -4142, &HFFFFFF, CInt(v)))
            End Get
            Set(v As Object)
                _r.SetStyle(StyleData.Fill, Grid.ToInt(v))
            End Set
        End Property

        ''' <summary>xlColorIndexNone without fill, else the nearest of the first eight palette entries.</summary>
        Public Property ColorIndex As Object Implements Interior.ColorIndex
            Get
                Dim v = _r.GetStyle(StyleData.Fill)
                If v Is Nothing Then Return Nothing
                Dim ole = CInt(v)
                If ole = -4142 Then Return -4142
                Dim best = 0
                For i = 1 To Palette.Length - 1
                    If Distance(Palette(i), ole) < Distance(Palette(best), ole) Then best = i
                Next
                Return best + 1
            End Get
            Set(v As Object)
                Dim i = Grid.ToInt(v)
                If i = -4142 Then
                    _r.SetStyle(StyleData.Fill, -4142)
                ElseIf i >= 1 AndAlso i <= Palette.Length Then
                    _r.SetStyle(StyleData.Fill, Palette(i - 1))
                Else
                    ' Indexes 9 to 56 fail here, although Excel's palette accepts them.
                    Throw Grid.Fail("ColorIndex " & i & " is not in the palette.")
                End If
            End Set
        End Property

        Private Shared Function Distance(a As Integer, b As Integer) As Integer
            Dim d = 0
            For s = 0 To 16 Step 8
                d += Math.Abs(((a >> s) And &HFF) - ((b >> s) And &HFF))
            Next
            Return d
        End Function
    End Class

    Public Class CommentClass
        Implements Comment
        Friend Body As String
        Private ReadOnly _shape As New ShapeClass()

        Friend Sub New(text As String)
            Body = text
        End Sub

        Public Function Text(Optional Str As Object = Nothing, Optional Start As Object = Nothing, Optional Overwrite As Object = Nothing) As String Implements Comment.Text
            ' Start and Overwrite are ignored, so Str always replaces the whole text; in Excel, a
            ' Start position inserts Str there, or overwrites from there when Overwrite is True,
            ' and keeps the rest.
            If Not Grid.IsMissing(Str) Then Body = CStr(Str)
            Return Body
        End Function

        Public Property Visible As Boolean Implements Comment.Visible

        Public ReadOnly Property Shape As Shape Implements Comment.Shape
            Get
                Return _shape
            End Get
        End Property
    End Class

    Public Class ShapeClass
        Implements Shape
        Public Property Placement As XlPlacement = XlPlacement.xlMoveAndSize Implements Shape.Placement
    End Class

End Namespace
