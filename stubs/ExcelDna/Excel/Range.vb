' Stand-in for an Excel Range: a block of cells on one in-memory sheet (1-based rows and columns), with the member names
' galrarix.XLAddin calls late-bound. Value/Value2 of several cells is a 1-based object(,), as Excel's COM object gives it;
' setting Formula enters a formula and, in automatic calculation, evaluates it and raises AfterCalculate.
Imports System.Collections
Imports System.Collections.Generic
Imports System.Linq
Imports System.Reflection
Imports ExcelDna.Integration

Namespace Excel

    Public Class Range
        Inherits MarshalByRefObject

        Friend Const MaxRows As Integer = 1048576
        Friend Const MaxCols As Integer = 16384
        Friend ReadOnly Sheet As Worksheet
        Friend ReadOnly R1, C1, R2, C2 As Integer
        ' Rows / Columns collections count and index by row or column; SpecialCells keeps the cells it picked.
        Private ReadOnly _kind As Char = "c"c
        Private ReadOnly _picked As List(Of Range)

        Friend Sub New(sheet As Worksheet, r1 As Integer, c1 As Integer, r2 As Integer, c2 As Integer, Optional kind As Char = "c"c, Optional picked As List(Of Range) = Nothing)
            If r1 < 1 OrElse c1 < 1 OrElse r2 > MaxRows OrElse c2 > MaxCols OrElse r1 > r2 OrElse c1 > c2 Then Throw New ArgumentException("Range outside the sheet")
            Me.Sheet = sheet : Me.R1 = r1 : Me.C1 = c1 : Me.R2 = r2 : Me.C2 = c2 : _kind = kind : _picked = picked
        End Sub

        Friend Function Cell(row As Integer, col As Integer) As Range
            Return New Range(Sheet, R1 + row - 1, C1 + col - 1, R1 + row - 1, C1 + col - 1)
        End Function

        Friend Function Contains(ws As Worksheet, row As Integer, col As Integer) As Boolean
            Return ws Is Sheet AndAlso row >= R1 AndAlso row <= R2 AndAlso col >= C1 AndAlso col <= C2
        End Function

        Friend Function Reference() As ExcelReference
            Return New ExcelReference(R1 - 1, R2 - 1, C1 - 1, C2 - 1, New IntPtr(Sheet.Id))
        End Function

        ''' <summary>The cells one by one (rows first), bounded by the used area for whole rows or columns.</summary>
        Friend Iterator Function AllCells() As IEnumerable(Of Range)
            If _picked IsNot Nothing Then
                For Each r In _picked
                    Yield r
                Next
                Return
            End If
            Dim used = Sheet.UsedRange
            Dim rEnd = If(R2 - R1 > 100000, Math.Min(R2, used.R2), R2), cEnd = If(C2 - C1 > 1000, Math.Min(C2, used.C2), C2)
            For r = R1 To rEnd
                For c = C1 To cEnd
                    Yield New Range(Sheet, r, c, r, c)
                Next
            Next
        End Function

        Friend ReadOnly Property First As Cell
            Get
                Return Sheet.GetCell(R1, C1, False)
            End Get
        End Property

        ''' <summary>A value as the cell keeps it: strings, doubles (numbers and enum values), booleans, dates, errors; ExcelEmpty/ExcelMissing as empty.</summary>
        Friend Shared Function FromUdf(v As Object) As Object
            If v Is Nothing OrElse TypeOf v Is ExcelEmpty OrElse TypeOf v Is ExcelMissing Then Return Nothing
            If TypeOf v Is ExcelError Then Return v
            If TypeOf v Is [Enum] OrElse TypeOf v Is Integer OrElse TypeOf v Is Long OrElse TypeOf v Is Single OrElse TypeOf v Is Decimal OrElse TypeOf v Is Short Then Return Convert.ToDouble(v)
            Return v
        End Function

        ''' <summary>A cell value as the COM object model hands it out: errors become their COM error code.</summary>
        Friend Shared Function ToCom(v As Object) As Object
            If TypeOf v Is ExcelError Then Return ExcelErrorUtil.ToComError(DirectCast(v, ExcelError))
            Return v
        End Function

        Private Function Block(read As Func(Of Cell, Object), oneBased As Boolean) As Object
            If R1 = R2 AndAlso C1 = C2 Then Return read(First)
            Dim lb = If(oneBased, 1, 0)
            Dim a = Array.CreateInstance(GetType(Object), New Integer() {R2 - R1 + 1, C2 - C1 + 1}, New Integer() {lb, lb})
            For r = R1 To R2
                For c = C1 To C2
                    a.SetValue(read(Sheet.GetCell(r, c, False)), r - R1 + lb, c - C1 + lb)
                Next
            Next
            Return a
        End Function

        ''' <summary>xlCoerce: the value, or a 0-based array for several cells; empty cells are ExcelEmpty.</summary>
        Friend Function CoercedValue() As Object
            Return Block(Function(c) If(c Is Nothing OrElse c.Value Is Nothing, ExcelEmpty.Value, c.Value), False)
        End Function

        Private Sub WriteBlock(value As Object, write As Action(Of Cell, Object))
            Dim arr = TryCast(value, Array)
            If arr IsNot Nothing AndAlso arr.Rank = 2 Then
                Dim lr = arr.GetLowerBound(0), lc = arr.GetLowerBound(1)
                For r = 0 To Math.Min(R2 - R1, arr.GetLength(0) - 1)
                    For c = 0 To Math.Min(C2 - C1, arr.GetLength(1) - 1)
                        write(Sheet.GetCell(R1 + r, C1 + c, True), arr.GetValue(lr + r, lc + c))
                    Next
                Next
            ElseIf arr IsNot Nothing Then
                ' A one-dimensional array is a row: Excel spreads it along each row of the range.
                For r = R1 To R2
                    For c = 0 To Math.Min(C2 - C1, arr.Length - 1)
                        write(Sheet.GetCell(r, C1 + c, True), arr.GetValue(arr.GetLowerBound(0) + c))
                    Next
                Next
            Else
                For Each r In AllCells()
                    write(Sheet.GetCell(r.R1, r.C1, True), value)
                Next
            End If
        End Sub

        Private Shared Sub PutValue(c As Cell, v As Object)
            c.Formula = Nothing
            c.ArrayArea = Nothing
            If TypeOf v Is String AndAlso CStr(v) = "" Then v = Nothing
            Dim d As Double
            If TypeOf v Is String AndAlso CStr(v).StartsWith("'") Then
                v = CStr(v).Substring(1)   ' Excel's text prefix: not part of the value
            ElseIf TypeOf v Is String AndAlso Double.TryParse(CStr(v), Globalization.NumberStyles.Float, Globalization.CultureInfo.InvariantCulture, d) AndAlso Not Double.IsNaN(d) AndAlso Not Double.IsInfinity(d) Then
                v = d   ' a number entered as text is taken as the number, as Excel takes a typed entry
            End If
            c.Value = FromUdf(v)
        End Sub

        Public Property Value As Object
            Get
                Return Block(Function(c) If(c Is Nothing, Nothing, ToCom(c.Value)), True)
            End Get
            Set(v As Object)
                WriteBlock(v, AddressOf PutValue)
            End Set
        End Property

        Public ReadOnly Property Value2 As Object
            Get
                Return Value
            End Get
        End Property

        Public ReadOnly Property Text As Object
            Get
                Dim c = First
                If c Is Nothing OrElse c.Value Is Nothing Then Return ""
                If TypeOf c.Value Is ExcelError Then Return ErrorText(DirectCast(c.Value, ExcelError))
                If TypeOf c.Value Is Boolean Then Return If(CBool(c.Value), "TRUE", "FALSE")
                Return Convert.ToString(c.Value, Globalization.CultureInfo.InvariantCulture)
            End Get
        End Property

        Friend Shared Function ErrorText(e As ExcelError) As String
            Select Case e
                Case ExcelError.ExcelErrorNull : Return "#NULL!"
                Case ExcelError.ExcelErrorDiv0 : Return "#DIV/0!"
                Case ExcelError.ExcelErrorRef : Return "#REF!"
                Case ExcelError.ExcelErrorName : Return "#NAME?"
                Case ExcelError.ExcelErrorNum : Return "#NUM!"
                Case ExcelError.ExcelErrorNA : Return "#N/A"
            End Select
            Return "#VALUE!"
        End Function

        ''' <summary>The formula of each cell, or its constant as text ("" when empty).</summary>
        Public Property Formula As Object
            Get
                Return Block(Function(c) If(c Is Nothing, "", If(c.Formula, If(c.Value Is Nothing, "", Convert.ToString(ToCom(c.Value), Globalization.CultureInfo.InvariantCulture)))), True)
            End Get
            Set(v As Object)
                Dim added As New List(Of Cell)
                WriteBlock(v, Sub(c, x)
                                  Dim s = If(x Is Nothing, "", Convert.ToString(x, Globalization.CultureInfo.InvariantCulture))
                                  If s.StartsWith("=") Then
                                      c.Formula = s
                                      c.ArrayArea = Nothing
                                      added.Add(c)
                                  Else
                                      PutValue(c, x)
                                  End If
                              End Sub)
                Entered(added)
            End Set
        End Property

        ''' <summary>In automatic calculation a newly entered formula is evaluated at once, then AfterCalculate is raised.</summary>
        Private Sub Entered(cells As List(Of Cell))
            If cells.Count = 0 OrElse CInt(Sheet.Parent.App.Calculation) <> Application.xlCalculationAutomatic Then Return
            Sheet.Parent.App.Recalculate(Me)
        End Sub

        ''' <summary>One formula over the whole block; an array result fills it.</summary>
        Public Property FormulaArray As Object
            Get
                Dim c = First
                Return If(c Is Nothing OrElse c.Formula Is Nothing, Formula, c.Formula)
            End Get
            Set(v As Object)
                ClearContents()
                Dim c = Sheet.GetCell(R1, C1, True)
                c.Formula = CStr(v)
                c.ArrayArea = New Range(Sheet, R1, C1, R2, C2)
                Entered(New List(Of Cell) From {c})
            End Set
        End Property

        Private Function ArrayHolder() As Cell
            Return Sheet.Store.Values.FirstOrDefault(Function(c) c.ArrayArea IsNot Nothing AndAlso c.ArrayArea.Contains(Sheet, R1, C1))
        End Function

        Public ReadOnly Property HasArray As Boolean
            Get
                Return ArrayHolder() IsNot Nothing
            End Get
        End Property

        Public ReadOnly Property CurrentArray As Range
            Get
                Dim c = ArrayHolder()
                If c Is Nothing Then Throw New InvalidOperationException("No array formula")
                Return c.ArrayArea
            End Get
        End Property

        Public Sub ClearContents()
            For Each r In AllCells()
                Dim c = Sheet.GetCell(r.R1, r.C1, False)
                If c IsNot Nothing Then c.Value = Nothing : c.Formula = Nothing : c.ArrayArea = Nothing
            Next
        End Sub

        Public Sub Clear()
            For Each r In AllCells().ToList()
                Sheet.Store.Remove(Sheet.Key(r.R1, r.C1))
            Next
        End Sub

        ''' <summary>Marks the formulas for recalculation: in automatic calculation they are recalculated at once.</summary>
        Public Sub Dirty()
            If CInt(Sheet.Parent.App.Calculation) = Application.xlCalculationAutomatic Then Sheet.Parent.App.Recalculate(Me)
        End Sub

        Public Sub Calculate()
            Sheet.Parent.App.Recalculate(Me)
        End Sub

        Public ReadOnly Property Row As Integer
            Get
                Return R1
            End Get
        End Property

        Public ReadOnly Property Column As Integer
            Get
                Return C1
            End Get
        End Property

        Public ReadOnly Property Count As Integer
            Get
                If _picked IsNot Nothing Then Return _picked.Count
                If _kind = "r"c Then Return R2 - R1 + 1
                If _kind = "k"c Then Return C2 - C1 + 1
                Return (R2 - R1 + 1) * (C2 - C1 + 1)
            End Get
        End Property

        Public ReadOnly Property Rows As Range
            Get
                Return New Range(Sheet, R1, C1, R2, C2, "r"c)
            End Get
        End Property

        Public ReadOnly Property Columns As Range
            Get
                Return New Range(Sheet, R1, C1, R2, C2, "k"c)
            End Get
        End Property

        Public ReadOnly Property Cells As Range
            Get
                Return New Range(Sheet, R1, C1, R2, C2)
            End Get
        End Property

        Public ReadOnly Property Cells(row As Object, column As Object) As Range
            Get
                Return Cell(CInt(row), CInt(column))
            End Get
        End Property

        ''' <summary>Item(i) of a Rows/Columns collection is that row or column; Item(r, c) a cell, relative to the top left.</summary>
        Public ReadOnly Property Item(index As Object) As Range
            Get
                Dim i = CInt(index)
                If _picked IsNot Nothing Then Return _picked(i - 1)
                If _kind = "r"c Then Return New Range(Sheet, R1 + i - 1, C1, R1 + i - 1, C2)
                If _kind = "k"c Then Return New Range(Sheet, R1, C1 + i - 1, R2, C1 + i - 1)
                Dim w = C2 - C1 + 1
                Return Cell((i - 1) \ w + 1, (i - 1) Mod w + 1)
            End Get
        End Property

        Public ReadOnly Property Item(rowIndex As Object, columnIndex As Object) As Range
            Get
                Return Cell(CInt(rowIndex), CInt(columnIndex))
            End Get
        End Property

        Public Function _NewEnum() As IEnumerator
            If _kind = "c"c Then Return AllCells().GetEnumerator()
            Return Enumerable.Range(1, Count).Select(Function(i) Item(i)).GetEnumerator()
        End Function

        Private Shared Function Opt(v As Object, d As Integer) As Integer
            Return If(v Is Nothing OrElse TypeOf v Is Missing, d, CInt(v))
        End Function

        Public ReadOnly Property Offset(Optional rowOffset As Object = Nothing, Optional columnOffset As Object = Nothing) As Range
            Get
                Dim dr = Opt(rowOffset, 0), dc = Opt(columnOffset, 0)
                Return New Range(Sheet, R1 + dr, C1 + dc, R2 + dr, C2 + dc)
            End Get
        End Property

        Public ReadOnly Property Resize(Optional rowSize As Object = Nothing, Optional columnSize As Object = Nothing) As Range
            Get
                Return New Range(Sheet, R1, C1, R1 + Opt(rowSize, R2 - R1 + 1) - 1, C1 + Opt(columnSize, C2 - C1 + 1) - 1)
            End Get
        End Property

        Public ReadOnly Property EntireRow As Range
            Get
                Return New Range(Sheet, R1, 1, R2, MaxCols)
            End Get
        End Property

        Public ReadOnly Property EntireColumn As Range
            Get
                Return New Range(Sheet, 1, C1, MaxRows, C2)
            End Get
        End Property

        Public ReadOnly Property MergeArea As Range
            Get
                Return Me
            End Get
        End Property

        Public ReadOnly Property MergeCells As Boolean = False

        Public ReadOnly Property Areas As Range
            Get
                Return New Range(Sheet, R1, C1, R2, C2, "c"c, New List(Of Range) From {Me})
            End Get
        End Property

        Public ReadOnly Property Areas(index As Object) As Range
            Get
                Return Me
            End Get
        End Property

        Friend Shared Function ColumnName(col As Integer) As String
            Dim s = ""
            While col > 0
                s = ChrW(AscW("A"c) + (col - 1) Mod 26) & s
                col = (col - 1) \ 26
            End While
            Return s
        End Function

        ''' <summary>Address(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo): "$A$1:$B$2"; external gives "[Book]Sheet!$A$1".</summary>
        Public ReadOnly Property Address As String
            Get
                Return Address(True, True)
            End Get
        End Property

        Public ReadOnly Property Address(rowAbsolute As Object, columnAbsolute As Object, Optional referenceStyle As Object = Nothing, Optional external As Object = Nothing, Optional relativeTo As Object = Nothing) As String
            Get
                Dim ra = rowAbsolute Is Nothing OrElse TypeOf rowAbsolute Is Missing OrElse CBool(rowAbsolute)
                Dim ca = columnAbsolute Is Nothing OrElse TypeOf columnAbsolute Is Missing OrElse CBool(columnAbsolute)
                Dim one = Function(r As Integer, c As Integer) If(ca, "$", "") & ColumnName(c) & If(ra, "$", "") & r
                Dim s = one(R1, C1)
                If R2 <> R1 OrElse C2 <> C1 Then s &= ":" & one(R2, C2)
                If external IsNot Nothing AndAlso TypeOf external IsNot Missing AndAlso CBool(external) Then s = "[" & Sheet.Parent.Name & "]" & Sheet.Name & "!" & s
                Return s
            End Get
        End Property

        Public ReadOnly Property Parent As Worksheet
            Get
                Return Sheet
            End Get
        End Property

        ''' <summary>The defined name that refers to exactly this range.</summary>
        Public ReadOnly Property Name As Name
            Get
                For Each n In Sheet.Parent.Names.Items.Concat(Sheet.Names.Items)
                    Dim r = n.RefersToRange
                    If r IsNot Nothing AndAlso r.Sheet Is Sheet AndAlso r.R1 = R1 AndAlso r.C1 = C1 AndAlso r.R2 = R2 AndAlso r.C2 = C2 Then Return n
                Next
                Throw New InvalidOperationException("No name for the range")
            End Get
        End Property

        ''' <summary>The table whose range holds the top-left cell, or Nothing.</summary>
        Public ReadOnly Property ListObject As ListObject
            Get
                Return Sheet.ListObjects.Items.FirstOrDefault(Function(t) t.Range.Contains(Sheet, R1, C1))
            End Get
        End Property

        Public ReadOnly Property Validation As Validation
            Get
                Return New Validation(Me)
            End Get
        End Property

        Friend Iterator Function CellsForFormat() As IEnumerable(Of Cell)
            For Each r In AllCells()
                Yield Sheet.GetCell(r.R1, r.C1, True)
            Next
        End Function

        Friend Function GetFormat(key As String, defaultValue As Object) As Object
            Dim c = First, v As Object = Nothing
            Return If(c IsNot Nothing AndAlso c.Formats.TryGetValue(key, v), v, defaultValue)
        End Function

        Friend Sub SetFormat(key As String, v As Object)
            For Each c In CellsForFormat()
                c.Formats(key) = v
            Next
        End Sub

        Public Property NumberFormat As Object
            Get
                Return GetFormat("NumberFormat", "General")
            End Get
            Set(v As Object)
                SetFormat("NumberFormat", v)
            End Set
        End Property

        Public Property HorizontalAlignment As Object
            Get
                Return GetFormat("HorizontalAlignment", 1)
            End Get
            Set(v As Object)
                SetFormat("HorizontalAlignment", v)
            End Set
        End Property

        Public Property Locked As Object
            Get
                Return GetFormat("Locked", True)
            End Get
            Set(v As Object)
                SetFormat("Locked", v)
            End Set
        End Property

        Public ReadOnly Property PrefixCharacter As String
            Get
                Return ""
            End Get
        End Property

        Public ReadOnly Property Font As Format
            Get
                Return New Format(Me, "Font.")
            End Get
        End Property

        Public ReadOnly Property Interior As Format
            Get
                Return New Format(Me, "Interior.")
            End Get
        End Property

        Public ReadOnly Property Borders(index As Object) As Format
            Get
                Return New Format(Me, "Borders" & CStr(index) & ".")
            End Get
        End Property

        Public Sub [Select]()
            Sheet.Parent.App.Activated(Sheet)
            Sheet.Parent.App.Selected = Me
        End Sub

        Public Sub Activate()
            [Select]()
        End Sub

        Public Sub AutoFit()
        End Sub

        ''' <summary>Puts the range on the clipboard as Excel does for a reader of HTML: a table of the cells' text in the
        ''' clipboard's HTML format (its header gives the byte offsets of the HTML); Application.CutCopyMode becomes xlCopy.</summary>
        Public Sub Copy()
            Dim rows = Enumerable.Range(R1, R2 - R1 + 1).Select(Function(r) "<tr>" & String.Concat(Enumerable.Range(C1, C2 - C1 + 1).Select(Function(c) "<td>" & Net.WebUtility.HtmlEncode(CStr(Sheet.Cells(r, c).Text)) & "</td>")) & "</tr>")
            Dim html = "<html><body><table>" & String.Concat(rows) & "</table></body></html>"
            Const header = "Version:0.9" & vbCrLf & "StartHTML:{0:D10}" & vbCrLf & "EndHTML:{1:D10}" & vbCrLf & "StartFragment:{0:D10}" & vbCrLf & "EndFragment:{1:D10}" & vbCrLf
            Dim start = String.Format(header, 0, 0).Length
            System.Windows.Forms.Clipboard.SetText(String.Format(header, start, start + System.Text.Encoding.UTF8.GetByteCount(html)) & html, System.Windows.Forms.TextDataFormat.Html)
            Sheet.Parent.App.CutCopyMode = 1
        End Sub

        ''' <summary>The comment of the top-left cell, or Nothing.</summary>
        Public ReadOnly Property Comment As Comment
            Get
                Return If(First Is Nothing, Nothing, First.Comment)
            End Get
        End Property

        ''' <summary>AddComment(): a new, empty comment on the top-left cell.</summary>
        Public Function AddComment() As Comment
            Dim c = Sheet.GetCell(R1, C1, True)
            If c.Comment IsNot Nothing Then Throw New InvalidOperationException("The cell has a comment already")
            c.Comment = New Comment(Sheet)
            Return c.Comment
        End Function

        Public Sub ClearComments()
            For Each r In AllCells()
                If r.First IsNot Nothing Then r.First.Comment = Nothing
            Next
        End Sub

        ''' <summary>xlCellTypeFormulas (-4123), xlCellTypeConstants (2) or xlCellTypeBlanks (4) among these cells.</summary>
        Public Function SpecialCells(type As Object) As Range
            Dim t = CInt(type)
            Dim picked = AllCells().Where(Function(r)
                                          Dim c = r.First
                                          If t = -4123 Then Return c IsNot Nothing AndAlso c.Formula IsNot Nothing
                                          If t = 2 Then Return c IsNot Nothing AndAlso c.Formula Is Nothing AndAlso c.Value IsNot Nothing
                                          Return c Is Nothing OrElse c.Value Is Nothing
                                      End Function).ToList()
            If picked.Count = 0 Then Throw New InvalidOperationException("No cells were found.")
            Return New Range(Sheet, R1, C1, R2, C2, "c"c, picked)
        End Function

        ''' <summary>Moves values, formulas and formats to the destination's top left (the add-in reads Cut as a property).</summary>
        Public ReadOnly Property Cut(Optional destination As Object = Nothing) As Object
            Get
                Dim d = TryCast(destination, Range)
                If d Is Nothing Then Return True
                Dim moved = New List(Of Cell)
                For Each r In AllCells().ToList()
                    Dim c = Sheet.GetCell(r.R1, r.C1, False)
                    If c IsNot Nothing Then moved.Add(c) : Sheet.Store.Remove(Sheet.Key(c.Row, c.Col))
                Next
                For Each c In moved
                    c.Row += d.R1 - R1 : c.Col += d.C1 - C1
                    c.ArrayArea = Nothing
                    d.Sheet.Store(d.Sheet.Key(c.Row, c.Col)) = c
                Next
                Return True
            End Get
        End Property
    End Class

    ''' <summary>Font, Interior and Borders(i) of a range: the properties are kept per cell.</summary>
    Public Class Format
        Private ReadOnly _range As Range
        Private ReadOnly _prefix As String

        Friend Sub New(range As Range, prefix As String)
            _range = range
            _prefix = prefix
        End Sub

        Private Property Item(name As String, d As Object) As Object
            Get
                Return _range.GetFormat(_prefix & name, d)
            End Get
            Set(v As Object)
                _range.SetFormat(_prefix & name, v)
            End Set
        End Property

        Public Property Bold As Object
            Get
                Return Item("Bold", False)
            End Get
            Set(v As Object)
                Item("Bold", Nothing) = v
            End Set
        End Property

        Public Property Italic As Object
            Get
                Return Item("Italic", False)
            End Get
            Set(v As Object)
                Item("Italic", Nothing) = v
            End Set
        End Property

        Public Property Underline As Object
            Get
                Return Item("Underline", -4142)
            End Get
            Set(v As Object)
                Item("Underline", Nothing) = v
            End Set
        End Property

        Public Property Size As Object
            Get
                Return Item("Size", 11.0)
            End Get
            Set(v As Object)
                Item("Size", Nothing) = v
            End Set
        End Property

        Public Property Color As Object
            Get
                Return Item("Color", If(_prefix = "Interior.", 16777215.0, 0.0))
            End Get
            Set(v As Object)
                Item("Color", Nothing) = v
            End Set
        End Property

        Public Property LineStyle As Object
            Get
                Return Item("LineStyle", -4142)
            End Get
            Set(v As Object)
                Item("LineStyle", Nothing) = v
            End Set
        End Property

        Public Property Weight As Object
            Get
                Return Item("Weight", 2)
            End Get
            Set(v As Object)
                Item("Weight", Nothing) = v
            End Set
        End Property

        Public Property ColorIndex As Object
            Get
                Return Item("ColorIndex", -4105)
            End Get
            Set(v As Object)
                Item("ColorIndex", Nothing) = v
            End Set
        End Property
    End Class

    ''' <summary>A cell's data validation (the add-in keeps codes in ErrorMessage of input-only validations).</summary>
    Public Class Validation
        Private ReadOnly _range As Range

        Friend Sub New(range As Range)
            _range = range
        End Sub

        Private ReadOnly Property Data As Cell
            Get
                Return _range.Sheet.GetCell(_range.R1, _range.C1, False)
            End Get
        End Property

        Private Function Field(name As String, d As Object) As Object
            Dim c = Data
            If c Is Nothing OrElse c.Validation Is Nothing Then Throw New InvalidOperationException("No validation on the cell")
            Return If(c.Validation._values.ContainsKey(name), c.Validation._values(name), d)
        End Function

        Private ReadOnly _values As New Dictionary(Of String, Object)

        Private Sub SetField(name As String, v As Object)
            For Each c In _range.CellsForFormat()
                If c.Validation Is Nothing Then Throw New InvalidOperationException("No validation on the cell")
                c.Validation._values(name) = v
            Next
        End Sub

        ''' <summary>Add(Type, AlertStyle, Operator).</summary>
        Public Sub Add(type As Object, alertStyle As Object, [operator] As Object)
            For Each c In _range.CellsForFormat()
                If c.Validation IsNot Nothing Then Throw New InvalidOperationException("The cell has a validation already")
                c.Validation = New Validation(New Range(_range.Sheet, c.Row, c.Col, c.Row, c.Col))
                c.Validation._values("Type") = CInt(type)
                c.Validation._values("ErrorMessage") = ""
            Next
        End Sub

        ''' <summary>The same validation on another cell (Worksheet.Copy).</summary>
        Friend Function CopyTo(range As Range) As Validation
            Dim v As New Validation(range)
            For Each p In _values
                v._values(p.Key) = p.Value
            Next
            Return v
        End Function

        Public Sub Delete()
            For Each c In _range.CellsForFormat()
                c.Validation = Nothing
            Next
        End Sub

        Public ReadOnly Property Type As Integer
            Get
                Return CInt(Field("Type", 0))
            End Get
        End Property

        Public Property ErrorMessage As Object
            Get
                Return Field("ErrorMessage", "")
            End Get
            Set(v As Object)
                SetField("ErrorMessage", v)
            End Set
        End Property

        Public Property Formula1 As Object
            Get
                Return Field("Formula1", "")
            End Get
            Set(v As Object)
                SetField("Formula1", v)
            End Set
        End Property
    End Class

End Namespace
