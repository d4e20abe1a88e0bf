' Stand-in of the host program (Excel): the grid parts behind the interop interfaces (areas,
' cells, styles, A1 addresses, value and text rules).
Imports System.Collections.Generic
Imports System.Globalization
Imports System.Runtime.InteropServices

Namespace Microsoft.Office.Interop.Excel

    ''' <summary>A rectangle of cells; whole rows or columns reach the sheet's edge.</summary>
    Friend Structure Area
        Public R1, C1, R2, C2 As Integer

        Public Sub New(r1 As Integer, c1 As Integer, r2 As Integer, c2 As Integer)
            Me.R1 = Math.Min(r1, r2) : Me.R2 = Math.Max(r1, r2)
            Me.C1 = Math.Min(c1, c2) : Me.C2 = Math.Max(c1, c2)
        End Sub

        Public ReadOnly Property Rows As Integer
            Get
                Return R2 - R1 + 1
            End Get
        End Property

        Public ReadOnly Property Cols As Integer
            Get
                Return C2 - C1 + 1
            End Get
        End Property

        Public ReadOnly Property WholeColumns As Boolean
            Get
                Return R1 = 1 AndAlso R2 = Grid.MaxRows
            End Get
        End Property

        Public ReadOnly Property WholeRows As Boolean
            Get
                Return C1 = 1 AndAlso C2 = Grid.MaxCols
            End Get
        End Property

        Public Function Contains(r As Integer, c As Integer) As Boolean
            Return r >= R1 AndAlso r <= R2 AndAlso c >= C1 AndAlso c <= C2
        End Function

        Public Function Covers(b As Area) As Boolean
            Return b.R1 >= R1 AndAlso b.R2 <= R2 AndAlso b.C1 >= C1 AndAlso b.C2 <= C2
        End Function

        Public Function Intersect(b As Area, ByRef result As Area) As Boolean
            result = New Area(Math.Max(R1, b.R1), Math.Max(C1, b.C1), Math.Min(R2, b.R2), Math.Min(C2, b.C2))
            Return Math.Max(R1, b.R1) <= Math.Min(R2, b.R2) AndAlso Math.Max(C1, b.C1) <= Math.Min(C2, b.C2)
        End Function

        Public Function Address(rowAbs As Boolean, colAbs As Boolean) As String
            Dim rp = If(rowAbs, "$", ""), cp = If(colAbs, "$", "")
            ' A block covering the whole sheet meets this test first and gives "$A:$XFD", whereas
            ' Excel writes the address of all cells as "$1:$1048576".
            If WholeColumns Then Return cp & Grid.ColName(C1) & ":" & cp & Grid.ColName(C2)
            If WholeRows Then Return rp & R1 & ":" & rp & R2
            Dim s = cp & Grid.ColName(C1) & rp & R1
            If Rows = 1 AndAlso Cols = 1 Then Return s
            Return s & ":" & cp & Grid.ColName(C2) & rp & R2
        End Function
    End Structure

    ''' <summary>Format of a cell, row or column; Nothing in a slot means "not set here".</summary>
    Friend Class StyleData
        Public Const FontColor = 0, Bold = 1, Italic = 2, Underline = 3, Fill = 4, HAlign = 5, VAlign = 6
        Public Shared ReadOnly Keys As String() = {"color", "bold", "italic", "underline", "fill", "halign", "valign"}
        Public Shared ReadOnly Defaults As Object() = {0, False, False, -4142, -4142, 1, -4107}
        Public ReadOnly Values(6) As Object

        Public Function Clone() As StyleData
            Dim s As New StyleData()
            Array.Copy(Values, s.Values, Values.Length)
            Return s
        End Function
    End Class

    Friend Class CellData
        Public Value As Object
        Public Formula As String
        Public Style As StyleData
        Public Note As CommentClass

        Public ReadOnly Property IsEmpty As Boolean
            Get
                Return Value Is Nothing AndAlso Formula Is Nothing
            End Get
        End Property

        Public Function Clone() As CellData
            Dim c As New CellData With {.Value = Value, .Formula = Formula}
            If Style IsNot Nothing Then c.Style = Style.Clone()
            If Note IsNot Nothing Then c.Note = New CommentClass(Note.Body) With {.Visible = Note.Visible}
            Return c
        End Function
    End Class

    ''' <summary>Outline level, hidden state and format of one row or column.</summary>
    Friend Class LineData
        Public Level As Integer = 1
        Public Hidden As Boolean
        Public Style As StyleData

        Public Function Clone() As LineData
            Return New LineData With {.Level = Level, .Hidden = Hidden, .Style = If(Style Is Nothing, Nothing, Style.Clone())}
        End Function
    End Class

    Friend Module Grid
        Public Const MaxRows As Integer = 1048576
        Public Const MaxCols As Integer = 16384
        Public Const ErrValue As Integer = -2146826273
        Public Const ErrName As Integer = -2146826259
        Public Const ErrRef As Integer = -2146826265

        Public Function Key(r As Integer, c As Integer) As Long
            Return (CLng(r) << 15) Or c
        End Function

        Public Function KeyRow(k As Long) As Integer
            Return CInt(k >> 15)
        End Function

        Public Function KeyCol(k As Long) As Integer
            Return CInt(k And &H7FFF)
        End Function

        Public Function Fail(message As String) As COMException
            Return New COMException(message, &H800A03EC)
        End Function

        Public Function IsMissing(o As Object) As Boolean
            Return o Is Nothing OrElse TypeOf o Is System.Reflection.Missing
        End Function

        Public Function ToInt(o As Object) As Integer
            ' Strings are refused here even when they hold a number, whereas Excel coerces an
            ' argument such as "3" to an integer.
            If TypeOf o Is String OrElse Not (TypeOf o Is IConvertible) Then Throw Fail("Type mismatch: " & If(o Is Nothing, "Nothing", o.GetType().Name))
            Return Convert.ToInt32(o, CultureInfo.InvariantCulture)
        End Function

        Public Function ToBool(o As Object) As Boolean
            If TypeOf o Is Boolean Then Return CBool(o)
            Return ToInt(o) <> 0
        End Function

        Public Function ColName(c As Integer) As String
            Dim s = ""
            While c > 0
                c -= 1
                s = ChrW(AscW("A"c) + c Mod 26) & s
                c \= 26
            End While
            Return s
        End Function

        ''' <summary>Reads "B3", "$B$3", "B3:D5", "C:E" or "3:5".</summary>
        Public Function ParseArea(text As String, ByRef a As Area) As Boolean
            Dim parts = text.Replace("$", "").Trim().Split(":"c)
            If parts.Length = 1 Then
                Dim r, c As Integer
                If Not ParseCell(parts(0), r, c) Then Return False
                a = New Area(r, c, r, c)
                Return True
            End If
            If parts.Length <> 2 Then Return False
            Dim r1, c1, r2, c2 As Integer
            If ParseCell(parts(0), r1, c1) AndAlso ParseCell(parts(1), r2, c2) Then
                a = New Area(r1, c1, r2, c2)
                Return True
            End If
            c1 = ParseCol(parts(0)) : c2 = ParseCol(parts(1))
            If c1 > 0 AndAlso c2 > 0 Then
                a = New Area(1, c1, MaxRows, c2)
                Return True
            End If
            If Integer.TryParse(parts(0), r1) AndAlso Integer.TryParse(parts(1), r2) AndAlso r1 >= 1 AndAlso r2 >= 1 AndAlso r1 <= MaxRows AndAlso r2 <= MaxRows Then
                a = New Area(r1, 1, r2, MaxCols)
                Return True
            End If
            Return False
        End Function

        Private Function ParseCol(s As String) As Integer
            If s.Length = 0 OrElse s.Length > 3 Then Return 0
            Dim c = 0
            For Each ch In s.ToUpperInvariant()
                If ch < "A"c OrElse ch > "Z"c Then Return 0
                c = c * 26 + (AscW(ch) - AscW("A"c) + 1)
            Next
            Return If(c <= MaxCols, c, 0)
        End Function

        Private Function ParseCell(s As String, ByRef r As Integer, ByRef c As Integer) As Boolean
            Dim i = 0
            While i < s.Length AndAlso Char.IsLetter(s(i))
                i += 1
            End While
            If i = 0 OrElse i = s.Length Then Return False
            c = ParseCol(s.Substring(0, i))
            Return c > 0 AndAlso Integer.TryParse(s.Substring(i), NumberStyles.None, CultureInfo.InvariantCulture, r) AndAlso r >= 1 AndAlso r <= MaxRows
        End Function

        ''' <summary>What Excel shows for a value (General format).</summary>
        Public Function ToText(v As Object) As String
            ' Column width is ignored, so a number that would not fit is still written out in
            ' full; Excel's Range.Text follows the width and shows a shorter number or ####
            ' instead.
            If v Is Nothing Then Return ""
            If TypeOf v Is String Then Return CStr(v)
            If TypeOf v Is Boolean Then Return If(CBool(v), "TRUE", "FALSE")
            If TypeOf v Is Double Then
                Dim d = CDbl(v)
                If d = Math.Floor(d) AndAlso Math.Abs(d) < 1.0E+15 Then Return d.ToString("0", CultureInfo.InvariantCulture)
                Return d.ToString("G15", CultureInfo.InvariantCulture)
            End If
            If TypeOf v Is Integer Then
                Select Case CInt(v)
                    Case ErrValue : Return "#VALUE!"
                    Case ErrName : Return "#NAME?"
                    Case ErrRef : Return "#REF!"
                End Select
            End If
            Return Convert.ToString(v, CultureInfo.InvariantCulture)
        End Function

        ''' <summary>Turns what is typed or assigned into the stored constant, as Excel does:
        ''' numbers become Double, "TRUE"/"FALSE" Boolean, a leading apostrophe forces text.</summary>
        Public Function ToConstant(v As Object) As Object
            If v Is Nothing Then Return Nothing
            If TypeOf v Is String Then
                Dim s = CStr(v)
                If s = "" Then Return Nothing
                If s.StartsWith("'") Then Return s.Substring(1)
                Dim d As Double
                ' Only plain invariant-culture numbers, TRUE, FALSE and the leading apostrophe are
                ' recognized; Excel reads an assigned string as if it were typed, so text such as
                ' "50%" or a date becomes a number there but stays text here.
                If (Char.IsDigit(s(0)) OrElse "+-.".IndexOf(s(0)) >= 0) AndAlso Double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, d) Then Return d
                If String.Equals(s, "TRUE", StringComparison.OrdinalIgnoreCase) Then Return True
                If String.Equals(s, "FALSE", StringComparison.OrdinalIgnoreCase) Then Return False
                Return s
            End If
            If TypeOf v Is Boolean OrElse TypeOf v Is Double Then Return v
            If TypeOf v Is DateTime Then Return CDate(v).ToOADate()
            If TypeOf v Is [Enum] OrElse TypeOf v Is Integer OrElse TypeOf v Is Long OrElse TypeOf v Is Short OrElse TypeOf v Is Byte OrElse TypeOf v Is Single OrElse TypeOf v Is Decimal Then
                Return Convert.ToDouble(v, CultureInfo.InvariantCulture)
            End If
            Throw Fail("Type mismatch: " & v.GetType().Name)
        End Function

        ''' <summary>Unions areas, dropping covered ones and joining neighbours that make a rectangle.</summary>
        Public Function Normalize(areas As IEnumerable(Of Area)) As List(Of Area)
            Dim list As New List(Of Area)
            For Each item In areas
                Dim a = item
                Dim i = 0
                While i < list.Count
                    Dim b = list(i)
                    If b.Covers(a) Then Exit While
                    Dim joined As Area, ok = True
                    If a.Covers(b) Then
                        joined = a
                    ElseIf a.R1 = b.R1 AndAlso a.R2 = b.R2 AndAlso (b.C1 = a.C2 + 1 OrElse a.C1 = b.C2 + 1) Then
                        joined = New Area(a.R1, Math.Min(a.C1, b.C1), a.R2, Math.Max(a.C2, b.C2))
                    ElseIf a.C1 = b.C1 AndAlso a.C2 = b.C2 AndAlso (b.R1 = a.R2 + 1 OrElse a.R1 = b.R2 + 1) Then
                        joined = New Area(Math.Min(a.R1, b.R1), a.C1, Math.Max(a.R2, b.R2), a.C2)
                    Else
                        ok = False
                    End If
                    If ok Then
                        list.RemoveAt(i)
                        a = joined
                        i = 0
                    Else
                        i += 1
                    End If
                End While
                If i >= list.Count Then list.Add(a)
            Next
            Return list
        End Function

        Public Function OleToHex(ole As Integer) As String
            Return String.Format("#{0:X2}{1:X2}{2:X2}", ole And &HFF, (ole >> 8) And &HFF, (ole >> 16) And &HFF)
        End Function

        Public Function HexToOle(hex As String) As Integer
            Dim rgb = Convert.ToInt32(hex.TrimStart("#"c), 16)
            Return ((rgb >> 16) And &HFF) Or (rgb And &HFF00) Or ((rgb And &HFF) << 16)
        End Function
    End Module

End Namespace
