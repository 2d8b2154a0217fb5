' Stand-in for Excel tables (ListObjects, ListObject, ListColumns, ListColumn): a named block of a sheet with a header row
' and an optional totals row, with the member names galrarix.XLAddin calls late-bound when it writes table output.
Imports System.Collections
Imports System.Collections.Generic
Imports System.Linq

Namespace Excel

    Public Class ListObjects
        Private ReadOnly _sheet As Worksheet
        Friend ReadOnly Items As New List(Of ListObject)

        Friend Sub New(sheet As Worksheet)
            _sheet = sheet
        End Sub

        Public ReadOnly Property Count As Integer
            Get
                Return Items.Count
            End Get
        End Property

        Public ReadOnly Property Item(index As Object) As ListObject
            Get
                If TypeOf index Is String Then
                    Dim t = Items.Find(Function(x) String.Equals(x.Name, CStr(index), StringComparison.OrdinalIgnoreCase))
                    If t Is Nothing Then Throw New ArgumentException("No table " & CStr(index))
                    Return t
                End If
                Return Items(CInt(index) - 1)
            End Get
        End Property

        Public Function _NewEnum() As IEnumerator
            Return New List(Of ListObject)(Items).GetEnumerator()
        End Function

        ''' <summary>Add(SourceType, Source, LinkSource, XlListObjectHasHeaders): a table over the source range, its first row the headers.</summary>
        Public Function Add(sourceType As Object, source As Object, Optional linkSource As Object = Nothing, Optional hasHeaders As Object = Nothing) As ListObject
            Dim r = DirectCast(source, Range)
            If Items.Any(Function(x) x.Overlaps(r)) Then Throw New InvalidOperationException("A table cannot overlap another table.")
            Dim n = Items.Count + 1
            While _sheet.Parent.Worksheets.Items.Any(Function(s) s.ListObjects.Items.Any(Function(x) x.Name = "Table" & n))
                n += 1
            End While
            Dim t As New ListObject(_sheet, r, "Table" & n)
            Items.Add(t)
            For c = 0 To r.C2 - r.C1
                If r.Cell(1, c + 1).First Is Nothing OrElse r.Cell(1, c + 1).First.Value Is Nothing Then r.Cell(1, c + 1).Value = "Column" & (c + 1)
            Next
            Return t
        End Function
    End Class

    Public Class ListObject
        Private ReadOnly _sheet As Worksheet
        Private _r1, _c1, _r2, _c2 As Integer
        Private _showTotals As Boolean

        Friend Sub New(sheet As Worksheet, r As Range, name As String)
            _sheet = sheet
            _r1 = r.R1 : _c1 = r.C1 : _r2 = Math.Max(r.R2, r.R1 + 1) : _c2 = r.C2
            Me.Name = name
        End Sub

        Public Property Name As String
        Public Property ShowAutoFilter As Boolean = True
        Public Property ShowHeaders As Boolean = True

        Friend Function Overlaps(r As Range) As Boolean
            Return r.Sheet Is _sheet AndAlso r.R1 <= _r2 AndAlso r.R2 >= _r1 AndAlso r.C1 <= _c2 AndAlso r.C2 >= _c1
        End Function

        Public ReadOnly Property Range As Range
            Get
                Return New Range(_sheet, _r1, _c1, _r2, _c2)
            End Get
        End Property

        Public ReadOnly Property HeaderRowRange As Range
            Get
                Return If(ShowHeaders, New Range(_sheet, _r1, _c1, _r1, _c2), Nothing)
            End Get
        End Property

        ''' <summary>The rows between the headers and the totals (a table keeps at least one).</summary>
        Public ReadOnly Property DataBodyRange As Range
            Get
                Dim first = If(ShowHeaders, _r1 + 1, _r1), last = If(_showTotals, _r2 - 1, _r2)
                Return If(first > last, Nothing, New Range(_sheet, first, _c1, last, _c2))
            End Get
        End Property

        Public ReadOnly Property InsertRowRange As Range
            Get
                Return Nothing
            End Get
        End Property

        Public ReadOnly Property TotalsRowRange As Range
            Get
                Return If(_showTotals, New Range(_sheet, _r2, _c1, _r2, _c2), Nothing)
            End Get
        End Property

        ''' <summary>Showing the totals row adds a row below the data; hiding it removes that row.</summary>
        Public Property ShowTotals As Boolean
            Get
                Return _showTotals
            End Get
            Set(v As Boolean)
                If v = _showTotals Then Return
                If v Then
                    _r2 += 1
                Else
                    Call New Range(_sheet, _r2, _c1, _r2, _c2).ClearContents()
                    _r2 -= 1
                End If
                _showTotals = v
            End Set
        End Property

        ''' <summary>The table takes the new range (same header row).</summary>
        Public Sub Resize(range As Object)
            Dim r = DirectCast(range, Range)
            If r.R1 <> _r1 Then Throw New ArgumentException("The header row must stay where it is.")
            _c1 = r.C1 : _r2 = r.R2 : _c2 = r.C2
        End Sub

        ''' <summary>The same table on a copy of its sheet, under a new name (Worksheet.Copy).</summary>
        Friend Function CopyTo(sheet As Worksheet, name As String) As ListObject
            Return New ListObject(sheet, New Range(sheet, _r1, _c1, _r2, _c2), name) With {.ShowAutoFilter = ShowAutoFilter, .ShowHeaders = ShowHeaders, ._showTotals = _showTotals}
        End Function

        Public Sub Delete()
            Range.Clear()
            _sheet.ListObjects.Items.Remove(Me)
        End Sub

        Public ReadOnly Property ListColumns As ListColumns
            Get
                Return New ListColumns(Me)
            End Get
        End Property
    End Class

    Public Class ListColumns
        Private ReadOnly _table As ListObject

        Friend Sub New(table As ListObject)
            _table = table
        End Sub

        Public ReadOnly Property Count As Integer
            Get
                Return _table.Range.C2 - _table.Range.C1 + 1
            End Get
        End Property

        Public ReadOnly Property Item(index As Object) As ListColumn
            Get
                Return New ListColumn(_table, CInt(index))
            End Get
        End Property
    End Class

    Public Class ListColumn
        Private ReadOnly _table As ListObject

        Friend Sub New(table As ListObject, index As Integer)
            _table = table
            Me.Index = index
        End Sub

        Public ReadOnly Property Index As Integer

        Public ReadOnly Property Range As Range
            Get
                Return _table.Range.Columns.Item(Index)
            End Get
        End Property

        Public ReadOnly Property DataBodyRange As Range
            Get
                Dim body = _table.DataBodyRange
                Return If(body Is Nothing, Nothing, body.Columns.Item(Index))
            End Get
        End Property

        Public Property Name As Object
            Get
                Return _table.Range.Cell(1, Index).Value
            End Get
            Set(v As Object)
                _table.Range.Cell(1, Index).Value = v
            End Set
        End Property

        ''' <summary>xlTotalsCalculation of the column, kept on its totals cell.</summary>
        Public Property TotalsCalculation As Object
            Get
                Return Range.Cell(Range.R2 - Range.R1 + 1, 1).GetFormat("TotalsCalculation", 0)
            End Get
            Set(v As Object)
                Range.Cell(Range.R2 - Range.R1 + 1, 1).SetFormat("TotalsCalculation", v)
            End Set
        End Property
    End Class

End Namespace
