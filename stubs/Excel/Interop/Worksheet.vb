' Stand-in of the host program (Excel): one sheet in memory (cells, rows and columns with their
' outline levels, hidden state and formats, the selection), column insert, sheet copy, and
' PrintState, which gives what Excel would show of the sheet as text for a console host.
Imports System.Collections.Generic
Imports System.Linq
Imports System.Text

Namespace Microsoft.Office.Interop.Excel

    Public Class WorksheetClass
        Implements Worksheet

        Friend ReadOnly Book As WorkbookClass
        Private _name As String
        Friend ReadOnly Data As New Dictionary(Of Long, CellData)
        Friend ReadOnly RowLines As New Dictionary(Of Integer, LineData)
        Friend ReadOnly ColLines As New Dictionary(Of Integer, LineData)
        Friend Selected As RangeClass
        Friend Current As RangeClass
        Private Shared ReadOnly Plain As New LineData()

        Friend Sub New(book As WorkbookClass, name As String)
            Me.Book = book
            _name = name
            Selected = New RangeClass(Me, New Area(1, 1, 1, 1))
            Current = Selected
        End Sub

        Public ReadOnly Property Name As String Implements Worksheet.Name
            Get
                Return _name
            End Get
        End Property

        Public ReadOnly Property Cells As Range Implements Worksheet.Cells
            Get
                Return New RangeClass(Me, New Area(1, 1, Grid.MaxRows, Grid.MaxCols))
            End Get
        End Property

        ''' <summary>From A1's side: the bounding box of every cell that holds a value, format or comment.</summary>
        Public ReadOnly Property UsedRange As Range Implements Worksheet.UsedRange
            Get
                If Data.Count = 0 Then Return New RangeClass(Me, New Area(1, 1, 1, 1))
                Return New RangeClass(Me, New Area(Data.Keys.Min(Function(k) Grid.KeyRow(k)), Data.Keys.Min(Function(k) Grid.KeyCol(k)),
                                                   Data.Keys.Max(Function(k) Grid.KeyRow(k)), Data.Keys.Max(Function(k) Grid.KeyCol(k))))
            End Get
        End Property

        Private ReadOnly Property IRange(Cell1 As Object, Optional Cell2 As Object = Nothing) As Range Implements Worksheet.Range
            Get
                Return get_Range(Cell1, Cell2)
            End Get
        End Property

        Public Function get_Range(Cell1 As Object, Optional Cell2 As Object = Nothing) As Range
            Dim a = ToRange(Cell1)
            If Grid.IsMissing(Cell2) Then Return a
            Dim b = ToRange(Cell2)
            Dim all = a.AreaList.Concat(b.AreaList).ToList()
            If b.Sheet IsNot a.Sheet Then Throw Grid.Fail("Method 'Range' failed: the two cells are on different sheets.")
            Return New RangeClass(a.Sheet, New Area(all.Min(Function(x) x.R1), all.Min(Function(x) x.C1), all.Max(Function(x) x.R2), all.Max(Function(x) x.C2)))
        End Function

        Private Function ToRange(o As Object) As RangeClass
            Dim r = TryCast(o, RangeClass)
            If r Is Nothing AndAlso TypeOf o Is String Then r = Book.Resolve(CStr(o), Me)
            If r Is Nothing Then Throw Grid.Fail("Method 'Range' failed: '" & Convert.ToString(o) & "' names no cells.")
            Return r
        End Function

        ''' <summary>Makes this the active sheet (and its workbook the active one), raising
        ''' SheetActivate, or WorkbookActivate when the workbook changes.</summary>
        Public Sub Activate() Implements Worksheet.Activate
            If Book.App.ActiveBook IsNot Book Then
                Book.Active = Me
                Book.Activate()
            ElseIf Book.Active IsNot Me Then
                Book.Active = Me
                Book.App.OnSheetActivate(Me)
            End If
        End Sub

        ''' <summary>Copies the sheet with its cells, lines and own names, after After or before Before
        ''' (into a new workbook when neither is given), and activates the copy.</summary>
        Public Sub Copy(Optional Before As Object = Nothing, Optional After As Object = Nothing) Implements Worksheet.Copy
            Dim target As WorkbookClass
            Dim index As Integer
            Dim place = If(TryCast(After, WorksheetClass), TryCast(Before, WorksheetClass))
            If place Is Nothing Then
                target = Book.App.Books.NewBook()
                Book.App.Books.List.Add(target)
                index = 0
            Else
                target = place.Book
                index = target.SheetList.IndexOf(place) + If(TypeOf After Is WorksheetClass, 1, 0)
            End If
            Dim copy = target.AddSheet(If(target.FindSheet(_name) Is Nothing, _name, target.UniqueSheetName(_name)), index)
            For Each p In Data
                copy.Data(p.Key) = p.Value.Clone()
            Next
            For Each p In RowLines
                copy.RowLines(p.Key) = p.Value.Clone()
            Next
            For Each p In ColLines
                copy.ColLines(p.Key) = p.Value.Clone()
            Next
            For Each n In Book.NameList.List.ToList()
                If n.Scope Is Me OrElse (n.Scope Is Nothing AndAlso n.Sheet Is Me) Then
                    Dim c As New NameClass(n.Name, copy) With {.Sheet = If(n.Sheet Is Me, copy, n.Sheet), .Formula = n.Formula}
                    c.Areas.AddRange(n.Areas)
                    target.NameList.List.Add(c)
                End If
            Next
            copy.Activate()
        End Sub

        ' ---- cells and lines ----

        Friend Function Cell(r As Integer, c As Integer, create As Boolean) As CellData
            Dim cd As CellData = Nothing
            If Not Data.TryGetValue(Grid.Key(r, c), cd) AndAlso create Then
                cd = New CellData()
                Data(Grid.Key(r, c)) = cd
            End If
            Return cd
        End Function

        Friend Function Line(isColumn As Boolean, i As Integer, create As Boolean) As LineData
            Dim lines = If(isColumn, ColLines, RowLines)
            Dim l As LineData = Nothing
            If lines.TryGetValue(i, l) Then Return l
            If Not create Then Return Plain
            l = New LineData()
            lines(i) = l
            Return l
        End Function

        ''' <summary>Drops cells that hold nothing any more.</summary>
        Friend Sub Prune()
            For Each k In Data.Where(Function(p) p.Value.IsEmpty AndAlso p.Value.Style Is Nothing AndAlso p.Value.Note Is Nothing).Select(Function(p) p.Key).ToList()
                Data.Remove(k)
            Next
        End Sub

        ''' <summary>Stores what was typed or assigned: "=..." as a formula, else as a constant.</summary>
        Friend Sub PutInput(r As Integer, c As Integer, v As Object)
            Dim s = TryCast(v, String)
            If s IsNot Nothing AndAlso s.Length > 1 AndAlso s.StartsWith("=") Then
                Dim cd = Cell(r, c, True)
                cd.Formula = s
                cd.Value = Nothing
                Return
            End If
            Dim value = Grid.ToConstant(v)
            Dim existing = Cell(r, c, value IsNot Nothing)
            If existing Is Nothing Then Return
            existing.Value = value
            existing.Formula = Nothing
            If value Is Nothing AndAlso existing.Style Is Nothing AndAlso existing.Note Is Nothing Then Data.Remove(Grid.Key(r, c))
        End Sub

        ''' <summary>A cell's value; a formula that is a reference gives the referred cell's value.</summary>
        Friend Function ValueAt(r As Integer, c As Integer, depth As Integer) As Object
            Dim cd = Cell(r, c, False)
            If cd Is Nothing Then Return Nothing
            If cd.Formula Is Nothing Then Return cd.Value
            If depth > 20 Then Return Grid.ErrRef
            ' Unlike Excel, which evaluates any formula, this stub gets a formula's value only by
            ' resolving its text as a reference. Arithmetic, functions and anything else that
            ' names no cells do not compute here: they give the name error, or the value error
            ' when they name more than one cell.
            Dim target = Book.Resolve(cd.Formula, Me)
            If target Is Nothing Then Return Grid.ErrName
            If target.CellCount <> 1 Then Return Grid.ErrValue
            Dim a = target.AreaList(0)
            Return If(target.Sheet.ValueAt(a.R1, a.C1, depth + 1), CObj(0.0))
        End Function

        Friend Function FormulaAt(r As Integer, c As Integer) As Object
            Dim cd = Cell(r, c, False)
            If cd Is Nothing Then Return ""
            If cd.Formula IsNot Nothing Then Return cd.Formula
            Return If(TypeOf cd.Value Is Double, CDbl(cd.Value).ToString("R", Globalization.CultureInfo.InvariantCulture), Grid.ToText(cd.Value))
        End Function

        ''' <summary>A format slot as it applies to a cell: its own, else its row's, else its column's.
        ''' Row or column 0 stands for "any cell of the column (row) without its own format".</summary>
        Friend Function StyleAt(r As Integer, c As Integer, slot As Integer) As Object
            Dim cd = If(r > 0 AndAlso c > 0, Cell(r, c, False), Nothing)
            If cd IsNot Nothing AndAlso cd.Style IsNot Nothing AndAlso cd.Style.Values(slot) IsNot Nothing Then Return cd.Style.Values(slot)
            For Each l In {If(r > 0, Line(False, r, False), Plain), If(c > 0, Line(True, c, False), Plain)}
                If l.Style IsNot Nothing AndAlso l.Style.Values(slot) IsNot Nothing Then Return l.Style.Values(slot)
            Next
            Return StyleData.Defaults(slot)
        End Function

        Friend Sub SetSelection(r As RangeClass)
            Selected = r
            Dim a = r.AreaList(0)
            Current = New RangeClass(Me, New Area(a.R1, a.C1, a.R1, a.C1))
            Book.App.OnSelectionChange(Me, r)
        End Sub

        ' ---- copy and insert of columns ----

        Friend Function CopyColumns(a As Area) As ColumnClip
            ' Excel can copy any range, but this stub copies only whole columns and throws
            ' NotImplementedException for anything else.
            If Not a.WholeColumns Then Throw New NotImplementedException("Copy of anything but whole columns")
            Dim clip As New ColumnClip()
            For c = a.C1 To a.C2
                clip.Lines.Add(Line(True, c, False).Clone())
                Dim col As New Dictionary(Of Integer, CellData)
                For Each p In Data
                    If Grid.KeyCol(p.Key) = c Then col(Grid.KeyRow(p.Key)) = p.Value.Clone()
                Next
                clip.Cells.Add(col)
            Next
            Return clip
        End Function

        ''' <summary>Moves columns at and right of <paramref name="at"/> right by count, fixes the names and
        ''' reference formulas that point past it, and fills the new columns from the clipboard
        ''' (repeating its columns) or leaves them empty.</summary>
        Friend Sub InsertColumns(at As Integer, count As Integer, clip As ColumnClip)
            If Data.Keys.Any(Function(k) Grid.KeyCol(k) > Grid.MaxCols - count) Then Throw Grid.Fail("Cannot shift cells off the sheet.")
            Dim moved = Data.ToList()
            Data.Clear()
            For Each p In moved
                Dim c = Grid.KeyCol(p.Key)
                Data(Grid.Key(Grid.KeyRow(p.Key), If(c >= at, c + count, c))) = p.Value
            Next
            Dim lines = ColLines.ToList()
            ColLines.Clear()
            For Each p In lines
                If p.Key + If(p.Key >= at, count, 0) <= Grid.MaxCols Then ColLines(p.Key + If(p.Key >= at, count, 0)) = p.Value
            Next
            For Each wb In Book.App.Books.List
                For Each n In wb.NameList.List
                    If n.Sheet Is Me Then
                        For i = 0 To n.Areas.Count - 1
                            n.Areas(i) = Shift(n.Areas(i), at, count)
                        Next
                    End If
                Next
                For Each sh In wb.SheetList
                    ' Excel adjusts every formula that refers to the shifted cells. This stub
                    ' rewrites only formulas that resolve as plain references into this sheet, and
                    ' leaves other formulas as they were.
                    For Each cd In sh.Data.Values.Where(Function(x) x.Formula IsNot Nothing)
                        Dim target = sh.Book.Resolve(cd.Formula, sh)
                        Dim bang = cd.Formula.LastIndexOf("!"c)
                        Dim a As Area
                        If target IsNot Nothing AndAlso target.Sheet Is Me AndAlso Grid.ParseArea(cd.Formula.Substring(If(bang >= 0, bang + 1, 1)), a) Then
                            ' A "$" anywhere in the formula makes every rewritten address fully
                            ' absolute in rows and columns, and its absence makes all of them
                            ' relative. Excel keeps each reference's own mix of absolute and
                            ' relative parts.
                            cd.Formula = cd.Formula.Substring(0, If(bang >= 0, bang + 1, 1)) & String.Join(",", target.AreaList.Select(Function(x) Shift(x, at, count).Address(cd.Formula.Contains("$"), cd.Formula.Contains("$"))))
                        End If
                    Next
                Next
            Next
            For i = 0 To count - 1
                If clip Is Nothing OrElse clip.Lines.Count = 0 Then
                    ' With no clipboard, only the left neighbour column's own format is carried
                    ' into the new columns. The formats of single cells in that column are not
                    ' extended, which Excel also does when it formats inserted columns like the
                    ' one to the left.
                    If at > 1 AndAlso ColLines.ContainsKey(at - 1) AndAlso ColLines(at - 1).Style IsNot Nothing Then Line(True, at + i, True).Style = ColLines(at - 1).Style.Clone()
                    Continue For
                End If
                Dim j = i Mod clip.Lines.Count
                ColLines(at + i) = clip.Lines(j).Clone()
                For Each p In clip.Cells(j)
                    Data(Grid.Key(p.Key, at + i)) = p.Value.Clone()
                Next
            Next
        End Sub

        Private Shared Function Shift(a As Area, at As Integer, count As Integer) As Area
            If a.WholeRows Then Return a
            If a.C1 >= at Then Return New Area(a.R1, a.C1 + count, a.R2, Math.Min(a.C2 + count, Grid.MaxCols))
            If a.C2 >= at Then Return New Area(a.R1, a.C1, a.R2, Math.Min(a.C2 + count, Grid.MaxCols))
            Return a
        End Function

        ' ---- printing ----

        ''' <summary>What Excel shows of the sheet: a grid of the used cells (hidden rows and columns
        ''' in parentheses), then the outline levels, hidden lines, formats, comments, selection and names.</summary>
        Public Function PrintState() As String
            Dim sb As New StringBuilder()
            Dim isActive = Book.App.ActiveBook Is Book AndAlso Book.Active Is Me
            sb.AppendLine("[" & Book.Name & "]" & _name & If(isActive, " (active)", ""))
            Dim maxR = 0, maxC = 0
            For Each k In Data.Keys
                maxR = Math.Max(maxR, Grid.KeyRow(k)) : maxC = Math.Max(maxC, Grid.KeyCol(k))
            Next
            If maxR > 0 Then
                Dim width As New Dictionary(Of Integer, Integer)
                For c = 1 To maxC
                    width(c) = Math.Max(3, ColHead(c).Length)
                Next
                For Each p In Data
                    Dim c = Grid.KeyCol(p.Key)
                    width(c) = Math.Min(24, Math.Max(width(c), Show(p.Key).Length))
                Next
                Dim head As New StringBuilder("     |")
                For c = 1 To maxC
                    head.Append(ColHead(c).PadRight(width(c))).Append("|")
                Next
                sb.AppendLine(head.ToString())
                For r = 1 To maxR
                    Dim row As New StringBuilder(If(Line(False, r, False).Hidden, "(" & r & ")", r.ToString()).PadLeft(5) & "|")
                    For c = 1 To maxC
                        Dim t = Show(Grid.Key(r, c))
                        If t.Length > width(c) Then t = t.Substring(0, width(c) - 1) & "~"
                        row.Append(t.PadRight(width(c))).Append("|")
                    Next
                    sb.AppendLine(row.ToString())
                Next
            End If
            For Each isCol In {True, False}
                Dim lines = If(isCol, ColLines, RowLines)
                Dim label = If(isCol, "columns", "rows")
                Dim lineName As Func(Of Integer, String) = Function(i) If(isCol, Grid.ColName(i), i.ToString())
                Dim levels = lines.Where(Function(p) p.Value.Level > 1).OrderBy(Function(p) p.Key).Select(Function(p) lineName(p.Key) & "=" & p.Value.Level).ToList()
                If levels.Count > 0 Then sb.AppendLine("outline " & label & ": " & String.Join(" ", levels))
                Dim hidden = lines.Where(Function(p) p.Value.Hidden).OrderBy(Function(p) p.Key).Select(Function(p) lineName(p.Key)).ToList()
                If hidden.Count > 0 Then sb.AppendLine("hidden " & label & ": " & String.Join(" ", hidden))
                For Each p In lines.Where(Function(x) x.Value.Style IsNot Nothing).OrderBy(Function(x) x.Key)
                    Dim fmt = WorkbookClass.WriteFormat(Nothing, p.Value.Style)
                    If fmt <> "" Then sb.AppendLine("format " & lineName(p.Key) & If(isCol, ":" & lineName(p.Key), ":" & p.Key) & ": " & fmt)
                Next
            Next
            For Each k In Data.Keys.OrderBy(Function(x) x)
                Dim cd = Data(k)
                Dim at = Grid.ColName(Grid.KeyCol(k)) & Grid.KeyRow(k)
                Dim fmt = WorkbookClass.WriteFormat(Nothing, cd.Style)
                If fmt <> "" Then sb.AppendLine("format " & at & ": " & fmt)
                If cd.Formula IsNot Nothing Then sb.AppendLine("formula " & at & ": " & cd.Formula)
                If cd.Note IsNot Nothing Then sb.AppendLine("comment " & at & If(cd.Note.Visible, "", " (hidden)") & ": " & cd.Note.Body.Replace(ControlChars.Lf, "\n"))
            Next
            sb.AppendLine("selection: " & Selected.get_Address(False, False) & "  active cell: " & Current.get_Address(False, False))
            For Each n In Book.NameList.List.Where(Function(x) x.Scope Is Nothing OrElse x.Scope Is Me)
                sb.AppendLine("name " & n.Name & If(n.Scope Is Nothing, "", " (sheet)") & ": " & CStr(n.RefersTo))
            Next
            Return sb.ToString()
        End Function

        Private Function ColHead(c As Integer) As String
            Return If(Line(True, c, False).Hidden, "(" & Grid.ColName(c) & ")", Grid.ColName(c))
        End Function

        Private Function Show(k As Long) As String
            Return Grid.ToText(ValueAt(Grid.KeyRow(k), Grid.KeyCol(k), 0)).Replace(ControlChars.Lf, " ")
        End Function

        Public Overrides Function ToString() As String
            Return _name
        End Function
    End Class

End Namespace
