' Stand-in for an Excel worksheet: a sparse in-memory cell store (values, formulas, number formats, validation), defined
' names, custom properties and tables, with the member names galrarix.XLAddin calls late-bound. Formulas are evaluated
' by Formula.vb when entered or recalculated.
Imports System.Collections.Generic
Imports System.Linq
Imports System.Reflection
Imports ExcelDna.Integration

Namespace Excel

    Friend Class Cell
        Public Row As Integer
        Public Col As Integer
        Public Value As Object
        Public Formula As String
        Public ArrayArea As Range
        Public Validation As Validation
        Public Comment As Comment
        Public ReadOnly Formats As New Dictionary(Of String, Object)
    End Class

    Public Class Worksheet
        Private Shared _lastId As Integer
        Friend ReadOnly Id As Integer
        Friend ReadOnly Store As New Dictionary(Of Long, Cell)
        Private ReadOnly _wb As Workbook

        Friend Sub New(wb As Workbook, name As String)
            _wb = wb
            Me.Name = name
            _lastId += 1
            Id = _lastId
            wb.App.SheetsById(Id) = Me
            Names = New Names(Nothing, Me)
            ListObjects = New ListObjects(Me)
            Shapes = New Shapes(Me)
        End Sub

        Public Property Name As String
        Public Property Visible As Object = -1
        Public ReadOnly Property Names As Names
        Public ReadOnly Property ListObjects As ListObjects
        Public ReadOnly Property CustomProperties As New Props()
        Public ReadOnly Property Shapes As Shapes
        Public ReadOnly Property Tab As New Tab()
        Public ReadOnly Property ProtectContents As Boolean

        Public ReadOnly Property Parent As Workbook
            Get
                Return _wb
            End Get
        End Property

        Public ReadOnly Property Index As Integer
            Get
                Return _wb.Worksheets.Items.IndexOf(Me) + 1
            End Get
        End Property

        Public ReadOnly Property [Next] As Worksheet
            Get
                Return If(Index < _wb.Worksheets.Count, _wb.Worksheets.Items(Index), Nothing)
            End Get
        End Property

        Public ReadOnly Property Previous As Worksheet
            Get
                Return If(Index > 1, _wb.Worksheets.Items(Index - 2), Nothing)
            End Get
        End Property

        ''' <summary>An A1 address ("B2", "A1:C3", "Sheet2!A1") or a defined name.</summary>
        Public ReadOnly Property Range(cell1 As Object) As Range
            Get
                If TypeOf cell1 Is Range Then Return DirectCast(cell1, Range)
                Dim r = _wb.Resolve(CStr(cell1), Me)
                If r Is Nothing Then Throw New ArgumentException("Not a reference: " & CStr(cell1))
                Return r
            End Get
        End Property

        Public ReadOnly Property Range(cell1 As Object, cell2 As Object) As Range
            Get
                Dim a = Range(cell1), b = Range(cell2)
                Return New Excel.Range(Me, Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2))
            End Get
        End Property

        Public ReadOnly Property Cells As Range
            Get
                Return New Excel.Range(Me, 1, 1, Excel.Range.MaxRows, Excel.Range.MaxCols)
            End Get
        End Property

        Public ReadOnly Property Cells(row As Object, column As Object) As Range
            Get
                Return New Excel.Range(Me, CInt(row), CInt(column), CInt(row), CInt(column))
            End Get
        End Property

        ''' <summary>The block from A1's corner of the filled cells to the last filled row and column (A1 when empty).</summary>
        Public ReadOnly Property UsedRange As Range
            Get
                Dim live = Store.Values.Where(Function(c) c.Value IsNot Nothing OrElse c.Formula IsNot Nothing).ToList()
                If live.Count = 0 Then Return New Excel.Range(Me, 1, 1, 1, 1)
                Return New Excel.Range(Me, live.Min(Function(c) c.Row), live.Min(Function(c) c.Col), live.Max(Function(c) c.Row), live.Max(Function(c) c.Col))
            End Get
        End Property

        Public Sub Activate()
            _wb.App.Activated(Me)
        End Sub

        Public Sub Delete()
            _wb.Worksheets.Items.Remove(Me)
            If _wb.App.ActiveSheet Is Me Then _wb.App.Selected = Nothing
        End Sub

        ''' <summary>Copy(Before, After): a copy of the sheet (cells and their comments, its names, tables and shapes, tab colour) before or after the
        ''' given sheet, named "Name (2)" (or the next free number), made active. Custom properties stay with the source, as in Excel.</summary>
        Public Sub Copy(Optional before As Object = Nothing, Optional after As Object = Nothing)
            Dim items = _wb.Worksheets.Items
            Dim n = 2
            While items.Exists(Function(s) String.Equals(s.Name, Name & " (" & n & ")", StringComparison.OrdinalIgnoreCase))
                n += 1
            End While
            Dim ws As New Worksheet(_wb, Name & " (" & n & ")") With {.Visible = Visible}
            ws.Tab.Color = Tab.Color
            For Each c In Store.Values
                Dim x As New Cell With {.Row = c.Row, .Col = c.Col, .Value = c.Value, .Formula = c.Formula}
                If c.Validation IsNot Nothing Then x.Validation = c.Validation.CopyTo(New Excel.Range(ws, c.Row, c.Col, c.Row, c.Col))
                If c.Comment IsNot Nothing Then x.Comment = New Comment(ws) : x.Comment.Text(c.Comment.Text())
                If c.ArrayArea IsNot Nothing Then x.ArrayArea = New Excel.Range(ws, c.ArrayArea.R1, c.ArrayArea.C1, c.ArrayArea.R2, c.ArrayArea.C2)
                For Each f In c.Formats
                    x.Formats(f.Key) = f.Value
                Next
                ws.Store(Key(c.Row, c.Col)) = x
            Next
            For Each nm In Names.Items
                Dim r = nm.RefersToRange
                ws.Names.Add(nm.Name, If(r IsNot Nothing AndAlso r.Sheet Is Me, New Excel.Range(ws, r.R1, r.C1, r.R2, r.C2), nm.RefersTo))
            Next
            For Each t In ListObjects.Items
                n = 2
                While _wb.Worksheets.Items.Any(Function(s) s.ListObjects.Items.Any(Function(x) x.Name = t.Name & n))
                    n += 1
                End While
                ws.ListObjects.Items.Add(t.CopyTo(ws, t.Name & n))
            Next
            For Each s In Shapes.Items
                ws.Shapes.Items.Add(s.CopyTo(ws))
            Next
            Dim at = If(TypeOf before Is Worksheet, items.IndexOf(DirectCast(before, Worksheet)), items.IndexOf(DirectCast(after, Worksheet)) + 1)
            items.Insert(at, ws)
            ws.Activate()
        End Sub

        Public Sub Protect(password As Object)
            _ProtectContents = True
        End Sub

        Public Sub Unprotect(password As Object)
            _ProtectContents = False
        End Sub

        Public Sub Calculate()
            _wb.App.Recalculate(New Excel.Range(Me, 1, 1, Excel.Range.MaxRows, Excel.Range.MaxCols))
        End Sub

        ''' <summary>A formula (without "=") on this sheet: a reference gives the Range, anything else its value.</summary>
        Public Function Evaluate(name As Object) As Object
            Dim result = New Formula(Me, CStr(name).TrimStart("="c)).Evaluate()
            If TypeOf result Is ExcelReference Then Return _wb.App.RangeOf(DirectCast(result, ExcelReference))
            Return Excel.Range.ToCom(result)
        End Function

        Friend Function Key(row As Integer, col As Integer) As Long
            Return CLng(row) * 100000L + col
        End Function

        Friend Function CellAt(key As Long) As Cell
            Return Store(key)
        End Function

        Friend Function GetCell(row As Integer, col As Integer, create As Boolean) As Cell
            Dim c As Cell = Nothing
            If Not Store.TryGetValue(Key(row, col), c) AndAlso create Then
                c = New Cell With {.Row = row, .Col = col}
                Store(Key(row, col)) = c
            End If
            Return c
        End Function

        Friend Function FormulaKeys() As List(Of Long)
            Return Store.Where(Function(p) p.Value.Formula IsNot Nothing).OrderBy(Function(p) p.Value.Row).ThenBy(Function(p) p.Value.Col).Select(Function(p) p.Key).ToList()
        End Function

        ''' <summary>Evaluates one formula cell with Application.Caller (and xlfCaller) set to it; an array result fills its array area.</summary>
        Friend Sub Evaluate(c As Cell)
            Dim app = _wb.App
            Dim saved = app.Caller
            Dim area = If(c.ArrayArea, New Excel.Range(Me, c.Row, c.Col, c.Row, c.Col))
            app.Caller = area
            Try
                Dim v = New Formula(Me, c.Formula.Substring(1)).Evaluate()
                If TypeOf v Is ExcelReference Then v = DirectCast(v, ExcelReference).GetValue()
                Dim arr = TryCast(v, Object(,))
                If arr Is Nothing Then
                    c.Value = Excel.Range.FromUdf(v)
                Else
                    For r = 0 To area.R2 - area.R1
                        For k = 0 To area.C2 - area.C1
                            Dim x As Object = ExcelError.ExcelErrorNA
                            If r < arr.GetLength(0) AndAlso k < arr.GetLength(1) Then x = arr(r, k)
                            GetCell(area.R1 + r, area.C1 + k, True).Value = Excel.Range.FromUdf(x)
                        Next
                    Next
                End If
            Finally
                app.Caller = saved
            End Try
        End Sub
    End Class

End Namespace
