' Stand-in for Excel's workbooks, worksheets, document/sheet custom properties and defined names, kept in memory, with the
' member names galrarix.XLAddin calls late-bound (Item/Add/_NewEnum as methods or properties as the add-in invokes them).
Imports System.Collections
Imports System.Collections.Generic
Imports System.Linq
Imports System.Reflection
Imports System.Text.RegularExpressions

Namespace Excel

    Public Class Workbooks
        Private ReadOnly _app As Application
        Friend ReadOnly Items As New List(Of Workbook)

        Friend Sub New(app As Application)
            _app = app
        End Sub

        Public ReadOnly Property Count As Integer
            Get
                Return Items.Count
            End Get
        End Property

        Public ReadOnly Property Item(index As Object) As Workbook
            Get
                If TypeOf index Is String Then Return Items.Find(Function(w) w.Name = CStr(index))
                Return Items(CInt(index) - 1)
            End Get
        End Property

        Public Function _NewEnum() As IEnumerator
            Return New List(Of Workbook)(Items).GetEnumerator()
        End Function

        ''' <summary>A new workbook with one sheet, made active.</summary>
        Public Function Add(Optional template As Object = Nothing) As Workbook
            Dim wb As New Workbook(_app, "Book" & (Items.Count + 1))
            Items.Add(wb)
            wb.Worksheets.Add()
            Return wb
        End Function
    End Class

    Public Class Workbook
        Inherits WorkbookBase
        Friend ReadOnly App As Application
        Private _worksheets As Worksheets

        Friend Sub New(app As Application, name As String)
            Me.App = app
            Me.Name = name
            _worksheets = New Worksheets(Me)
        End Sub

        Public Property Name As String
        Public ReadOnly Property Path As String = ""
        Public ReadOnly Property Names As New Names(Me, Nothing)
        Public ReadOnly Property CustomDocumentProperties As New Props()
        Public ReadOnly Property BuiltinDocumentProperties As New Props()
        Public ReadOnly Property PivotCaches As New Props()
        Public Property Saved As Boolean

        Public ReadOnly Property FullName As String
            Get
                Return Name
            End Get
        End Property

        Public ReadOnly Property Parent As Application
            Get
                Return App
            End Get
        End Property

        Public Shadows ReadOnly Property Worksheets As Worksheets
            Get
                Return _worksheets
            End Get
        End Property

        Public Shadows ReadOnly Property Worksheets(name As Object) As Worksheet
            Get
                Return _worksheets.Item(name)
            End Get
        End Property

        Protected Overrides Function SheetsObject() As Object
            Return _worksheets
        End Function

        Public Sub Activate()
            App.Activated(_worksheets.Items(0))
        End Sub

        Private Shared ReadOnly A1 As New Regex("^\$?([A-Za-z]{1,3})\$?(\d+)(?::\$?([A-Za-z]{1,3})\$?(\d+))?$")

        ''' <summary>"A1", "A1:B2", "Sheet!A1", "'My Sheet'!A1" or a defined name (the sheet's own first) as a range; Nothing when it is none.</summary>
        Friend Function Resolve(text As String, sheet As Worksheet) As Range
            text = text.Trim().TrimStart("="c)
            Dim bang = text.LastIndexOf("!"c)
            If bang > 0 Then
                Dim sheetName = text.Substring(0, bang).Trim("'"c)
                sheet = _worksheets.Items.Find(Function(s) String.Equals(s.Name, sheetName, StringComparison.OrdinalIgnoreCase))
                If sheet Is Nothing Then Return Nothing
                text = text.Substring(bang + 1)
            End If
            Dim m = A1.Match(text)
            If m.Success AndAlso sheet IsNot Nothing Then
                Dim c1 = ColumnNumber(m.Groups(1).Value), r1 = CInt(m.Groups(2).Value)
                Dim c2 = If(m.Groups(3).Success, ColumnNumber(m.Groups(3).Value), c1), r2 = If(m.Groups(4).Success, CInt(m.Groups(4).Value), r1)
                Return New Range(sheet, Math.Min(r1, r2), Math.Min(c1, c2), Math.Max(r1, r2), Math.Max(c1, c2))
            End If
            For Each n In If(sheet Is Nothing, New List(Of Name), sheet.Names.Items).Concat(Names.Items)
                If String.Equals(n.Name, text, StringComparison.OrdinalIgnoreCase) Then Return n.RefersToRange
            Next
            Return Nothing
        End Function

        Private Shared Function ColumnNumber(letters As String) As Integer
            Dim n = 0
            For Each ch In letters.ToUpperInvariant()
                n = n * 26 + (AscW(ch) - AscW("A"c) + 1)
            Next
            Return n
        End Function

        Public Function LinkSources() As Object
            Return Nothing
        End Function

        Public Sub Save()
            Dim args = App.RaiseHostEvent("WorkbookBeforeSave", Me, False, False)
            If Not CBool(args(2)) Then Saved = True
        End Sub

        Public Sub Close(Optional saveChanges As Object = Nothing)
            Dim args = App.RaiseHostEvent("WorkbookBeforeClose", Me, False)
            If CBool(args(1)) Then Return
            App.Workbooks.Items.Remove(Me)
            If App.Selected IsNot Nothing AndAlso App.Selected.Sheet.Parent Is Me Then
                App.Selected = Nothing
                If App.Workbooks.Items.Count > 0 Then App.Workbooks.Items(0).Activate()
            End If
        End Sub
    End Class

    Public Class Worksheets
        Private ReadOnly _wb As Workbook
        Friend ReadOnly Items As New List(Of Worksheet)

        Friend Sub New(wb As Workbook)
            _wb = wb
        End Sub

        Public ReadOnly Property Count As Integer
            Get
                Return Items.Count
            End Get
        End Property

        ''' <summary>By 1-based index or by name.</summary>
        Public Function Item(index As Object) As Worksheet
            If TypeOf index Is String Then
                Dim ws = Items.Find(Function(s) String.Equals(s.Name, CStr(index), StringComparison.OrdinalIgnoreCase))
                If ws Is Nothing Then Throw New ArgumentException("No sheet " & CStr(index))
                Return ws
            End If
            Return Items(CInt(index) - 1)
        End Function

        Public Function _NewEnum() As IEnumerator
            Return New List(Of Worksheet)(Items).GetEnumerator()
        End Function

        ''' <summary>Add([Before], [After], [Count], [Type]): a new sheet before or after the given one (at the end by default), made active.</summary>
        Public Function Add(ParamArray args() As Object) As Worksheet
            Dim before = If(args.Length > 0, args(0), Nothing), after = If(args.Length > 1, args(1), Nothing)
            Dim n = Items.Count + 1
            While Items.Exists(Function(s) s.Name = "Sheet" & n)
                n += 1
            End While
            Dim ws As New Worksheet(_wb, "Sheet" & n)
            Dim at = Items.Count
            If TypeOf before Is Worksheet Then at = Items.IndexOf(DirectCast(before, Worksheet))
            If TypeOf after Is Worksheet Then at = Items.IndexOf(DirectCast(after, Worksheet)) + 1
            Items.Insert(at, ws)
            _wb.App.RaiseHostEvent("WorkbookNewSheet", _wb, ws)
            _wb.App.Activated(ws)
            Return ws
        End Function
    End Class

    ''' <summary>Document properties (CustomDocumentProperties) and a sheet's CustomProperties.</summary>
    Public Class Props
        Friend ReadOnly Items As New List(Of Prop)

        Public ReadOnly Property Count As Integer
            Get
                Return Items.Count
            End Get
        End Property

        Public ReadOnly Property Item(index As Object) As Prop
            Get
                If TypeOf index Is String Then
                    Dim p = Items.Find(Function(x) x.Name = CStr(index))
                    If p Is Nothing Then Throw New ArgumentException("No property " & CStr(index))
                    Return p
                End If
                Return Items(CInt(index) - 1)
            End Get
        End Property

        Public ReadOnly Property _Default(index As Object) As Prop
            Get
                Return Item(index)
            End Get
        End Property

        Public Function _NewEnum() As IEnumerator
            Return New List(Of Prop)(Items).GetEnumerator()
        End Function

        ''' <summary>Add(name, value) on a sheet; Add(name, linkToContent, type, value[, linkSource]) on a workbook.</summary>
        Public Function Add(ParamArray args() As Object) As Prop
            Dim p As New Prop(Me) With {.Name = CStr(args(0)), .Value = If(args.Length >= 4, args(3), args(1))}
            Items.Add(p)
            Return p
        End Function
    End Class

    Public Class Prop
        Private ReadOnly _owner As Props

        Friend Sub New(owner As Props)
            _owner = owner
        End Sub

        Public Property Name As String
        Public Property Value As Object

        Public Sub Delete()
            _owner.Items.Remove(Me)
        End Sub
    End Class

    ''' <summary>Defined names of a workbook (sheet Nothing) or of one sheet.</summary>
    Public Class Names
        Private ReadOnly _wb As Workbook
        Private ReadOnly _ws As Worksheet
        Friend ReadOnly Items As New List(Of Name)

        Friend Sub New(wb As Workbook, ws As Worksheet)
            _wb = wb
            _ws = ws
        End Sub

        Public ReadOnly Property Count As Integer
            Get
                Return Items.Count
            End Get
        End Property

        Public Function Item(index As Object) As Name
            If TypeOf index Is String Then
                Dim n = Items.Find(Function(x) String.Equals(x.Name, CStr(index), StringComparison.OrdinalIgnoreCase))
                If n Is Nothing Then Throw New ArgumentException("No name " & CStr(index))
                Return n
            End If
            Return Items(CInt(index) - 1)
        End Function

        Public Function _NewEnum() As IEnumerator
            Return New List(Of Name)(Items).GetEnumerator()
        End Function

        ''' <summary>Add(Name, RefersTo, ...): RefersTo is a range or a formula text such as "=Sheet1!$A$1".</summary>
        Public Function Add(ParamArray args() As Object) As Name
            Dim n = Items.Find(Function(x) String.Equals(x.Name, CStr(args(0)), StringComparison.OrdinalIgnoreCase))
            If n Is Nothing Then
                n = New Name(Me)
                Items.Add(n)
            End If
            n.Name = CStr(args(0))
            n.RefersTo = If(args.Length > 1, args(1), Nothing)
            Return n
        End Function

        Friend ReadOnly Property Book As Workbook
            Get
                Return If(_wb, _ws.Parent)
            End Get
        End Property

        Friend Sub Remove(n As Name)
            Items.Remove(n)
        End Sub
    End Class

    Public Class Name
        Inherits MarshalByRefObject

        Private ReadOnly _owner As Names
        Private _refersTo As String

        Friend Sub New(owner As Names)
            _owner = owner
        End Sub

        Public Property Name As String

        Public Property RefersTo As Object
            Get
                Return _refersTo
            End Get
            Set(value As Object)
                Dim r = TryCast(value, Range)
                _refersTo = If(r IsNot Nothing, "=" & r.Sheet.Name & "!" & r.Address(True, True), CStr(value))
            End Set
        End Property

        Public ReadOnly Property RefersToRange As Range
            Get
                Return _owner.Book.Resolve(_refersTo.TrimStart("="c), Nothing)
            End Get
        End Property

        ''' <summary>The add-in reads Delete as a property.</summary>
        Public ReadOnly Property Delete As Object
            Get
                _owner.Remove(Me)
                Return Nothing
            End Get
        End Property
    End Class

    ''' <summary>A collection the add-in reads but never fills here (shapes, chart objects, pivot caches): Count and enumeration.</summary>
    Public Class EmptyList
        Public ReadOnly Property Count As Integer = 0

        Public Function _NewEnum() As IEnumerator
            Return New List(Of Object)().GetEnumerator()
        End Function

        Public Function Item(index As Object) As Object
            Throw New ArgumentException("No item " & CStr(index))
        End Function
    End Class

    Public Class Tab
        Public Property Color As Object = False
    End Class

End Namespace
