' Stand-in for Excel's workbooks, worksheets, document/sheet custom properties and defined names, kept in memory, with the
' member names galrarix.XLAddin calls late-bound (Item/Add/_NewEnum as methods or properties as the add-in invokes them).
' Files: Open reads an .xlsx/.xlsm with EPPlus (sheets, visibility, values, formulas, number formats, defined names); SaveAs
' writes one from the sheets' cells (formulas with their last values), or the active sheet as CSV/Unicode text, or the
' HTML export; ExportAsFixedFormat (PDF/XPS) writes the visible sheets as HTML tables, not laid out (no renderer), and
' PublishObjects publishes one sheet the same way.
Imports System.Collections
Imports System.Collections.Generic
Imports System.Linq
Imports System.Reflection
Imports System.Text.RegularExpressions
Imports ExcelDna.Integration
Imports OfficeOpenXml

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

        ''' <summary>Open(Filename, [UpdateLinks], [ReadOnly], [Format], [Password]): the file's workbook, made active.</summary>
        Public Function Open(filename As Object, ParamArray args() As Object) As Workbook
            Dim wb As New Workbook(_app, IO.Path.GetFileName(CStr(filename)))
            wb.Load(IO.Path.GetFullPath(CStr(filename)), If(args.Length > 3 AndAlso TypeOf args(3) Is String, CStr(args(3)), ""))
            Items.Add(wb)
            wb.Activate()
            _app.RaiseHostEvent("WorkbookOpen", wb)
            Return wb
        End Function
    End Class

    Public Class Workbook
        Inherits WorkbookBase
        Friend ReadOnly App As Application
        Private _worksheets As Worksheets
        Private _shown As Worksheet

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
        Public ReadOnly Property PublishObjects As New PublishObjects(Me)
        Public Property Saved As Boolean

        Public ReadOnly Property FullName As String
            Get
                Return If(Path = "", Name, IO.Path.Combine(Path, Name))
            End Get
        End Property

        ''' <summary>The active sheet, or for a workbook that is not active the one it was saved with.</summary>
        Public ReadOnly Property ActiveSheet As Worksheet
            Get
                Return If(App.ActiveWorkbook Is Me, App.ActiveSheet, If(_shown, _worksheets.Items(0)))
            End Get
        End Property

        Public ReadOnly Property Sheets(index As Object) As Worksheet
            Get
                Return _worksheets.Item(index)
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
            App.Activated(If(_shown, _worksheets.Items(0)))
        End Sub

        Friend Sub Load(file As String, password As String)
            Using p = If(password = "", New ExcelPackage(New IO.FileInfo(file)), New ExcelPackage(New IO.FileInfo(file), password))
                For Each x In p.Workbook.Worksheets
                    Dim ws As New Worksheet(Me, x.Name) With {.Visible = If(x.Hidden = eWorkSheetHidden.Visible, -1, If(x.Hidden = eWorkSheetHidden.Hidden, 0, 2))}
                    _worksheets.Items.Add(ws)
                    For Each c In x.Cells
                        Dim cell = ws.GetCell(c.Start.Row, c.Start.Column, True)
                        Dim e = TryCast(c.Value, ExcelErrorValue)
                        cell.Value = If(e Is Nothing, Range.FromUdf(c.Value), [Enum].GetValues(GetType(ExcelError)).Cast(Of ExcelError)().First(Function(k) Range.ErrorText(k) = e.ToString()))
                        If c.Formula <> "" Then cell.Formula = "=" & c.Formula
                        If c.Style.Numberformat.Format <> "General" Then cell.Formats("NumberFormat") = c.Style.Numberformat.Format
                    Next
                    For Each n In x.Names
                        ws.Names.Add(n.Name, "=" & n.FullAddressAbsolute)
                    Next
                Next
                For Each n In p.Workbook.Names
                    Names.Add(n.Name, "=" & n.FullAddressAbsolute)
                Next
                _shown = _worksheets.Items(p.Workbook.View.ActiveTab)
            End Using
            _Path = IO.Path.GetDirectoryName(file)
        End Sub

        ''' <summary>SaveAs(Filename, [FileFormat], [Password], ...): 51/52 .xlsx/.xlsm, 6 CSV, 42 Unicode text, 44 HTML; the workbook then bears the file's name.</summary>
        Public Sub SaveAs(ParamArray args() As Object)
            Dim file = IO.Path.GetFullPath(CStr(args(0)))
            Dim format = If(args.Length > 1 AndAlso IsNumeric(args(1)), CInt(args(1)), 51)
            If CBool(App.RaiseHostEvent("WorkbookBeforeSave", Me, False, False)(2)) Then Return
            Select Case format
                Case 51, 52
                    WritePackage(file, If(args.Length > 2 AndAlso TypeOf args(2) Is String, CStr(args(2)), ""), format = 52)
                Case 6
                    IO.File.WriteAllLines(file, Rows(ActiveSheet).Select(Function(r) String.Join(",", r.Select(Function(t) If(t.IndexOfAny({","c, """"c, ControlChars.Lf}) < 0, t, """" & t.Replace("""", """""") & """")))))
                Case 42
                    IO.File.WriteAllLines(file, Rows(ActiveSheet).Select(Function(r) String.Join(ControlChars.Tab, r)), Text.Encoding.Unicode)
                Case 44
                    WriteHtml(file)
                Case Else
                    Throw New NotSupportedException("File format " & format)
            End Select
            Name = IO.Path.GetFileName(file)
            _Path = IO.Path.GetDirectoryName(file)
            Saved = True
        End Sub

        ''' <summary>ExportAsFixedFormat(Type, Filename, ...): PDF (0) or XPS (1), written as the visible sheets' HTML tables.</summary>
        Public Sub ExportAsFixedFormat(type As Object, filename As Object, ParamArray rest() As Object)
            WriteHtml(IO.Path.GetFullPath(CStr(filename)))
        End Sub

        Private Sub WritePackage(file As String, password As String, macroEnabled As Boolean)
            Using p As New ExcelPackage()
                If macroEnabled Then p.Workbook.CreateVBAProject()
                For Each ws In _worksheets.Items
                    Dim x = p.Workbook.Worksheets.Add(ws.Name)
                    x.Hidden = If(CInt(ws.Visible) = 2, eWorkSheetHidden.VeryHidden, If(CInt(ws.Visible) = 0, eWorkSheetHidden.Hidden, eWorkSheetHidden.Visible))
                    For Each c In ws.Store.Values
                        If c.Formula IsNot Nothing Then x.Cells(c.Row, c.Col).Formula = c.Formula.Substring(1)
                        x.SetValue(c.Row, c.Col, If(TypeOf c.Value Is ExcelError, Range.ErrorText(DirectCast(c.Value, ExcelError)), c.Value))
                        Dim f As Object = Nothing
                        If c.Formats.TryGetValue("NumberFormat", f) Then x.Cells(c.Row, c.Col).Style.Numberformat.Format = CStr(f)
                    Next
                Next
                Dim add = Sub(names As ExcelNamedRangeCollection, n As Name)
                              Dim r = n.RefersToRange
                              If r IsNot Nothing Then names.Add(n.Name, p.Workbook.Worksheets(r.Sheet.Name).Cells(r.R1, r.C1, r.R2, r.C2))
                          End Sub
                For Each ws In _worksheets.Items
                    For Each n In ws.Names.Items
                        add(p.Workbook.Worksheets(ws.Name).Names, n)
                    Next
                Next
                For Each n In Names.Items
                    add(p.Workbook.Names, n)
                Next
                p.Workbook.View.ActiveTab = ActiveSheet.Index - 1
                If password = "" Then p.SaveAs(New IO.FileInfo(file)) Else p.SaveAs(New IO.FileInfo(file), password)
            End Using
        End Sub

        ''' <summary>The used block of a sheet, row by row, as the cells' text.</summary>
        Private Shared Function Rows(ws As Worksheet) As IEnumerable(Of String())
            Dim u = ws.UsedRange
            Return Enumerable.Range(u.R1, u.R2 - u.R1 + 1).Select(Function(r) Enumerable.Range(u.C1, u.C2 - u.C1 + 1).Select(Function(c) CStr(ws.Cells(r, c).Text)).ToArray())
        End Function

        ''' <summary>The given sheets, or the visible ones, as HTML tables.</summary>
        Friend Sub WriteHtml(file As String, Optional sheets As IEnumerable(Of Worksheet) = Nothing)
            Dim html As New Text.StringBuilder("<html><body>")
            For Each ws In If(sheets, _worksheets.Items.Where(Function(s) CInt(s.Visible) = -1))
                html.Append("<h2>" & Net.WebUtility.HtmlEncode(ws.Name) & "</h2><table>")
                For Each row In Rows(ws)
                    html.Append("<tr>" & String.Concat(row.Select(Function(t) "<td>" & Net.WebUtility.HtmlEncode(t) & "</td>")) & "</tr>")
                Next
                html.Append("</table>")
            Next
            IO.File.WriteAllText(file, html.Append("</body></html>").ToString())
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

    ''' <summary>Add(SourceType, Filename, Sheet, Source, HtmlType, ...): a sheet (xlSourceSheet 1) or its print area
    ''' (xlSourcePrintArea 2: no print areas are kept, so the sheet's used range, as Excel prints a sheet without one).</summary>
    Public Class PublishObjects
        Private ReadOnly _wb As Workbook

        Friend Sub New(wb As Workbook)
            _wb = wb
        End Sub

        Public Function Add(sourceType As Object, filename As Object, sheet As Object, source As Object, htmlType As Object, ParamArray rest() As Object) As PublishObject
            Return New PublishObject(_wb, _wb.Worksheets.Item(sheet), IO.Path.GetFullPath(CStr(filename)))
        End Function
    End Class

    Public Class PublishObject
        Private ReadOnly _wb As Workbook
        Private ReadOnly _sheet As Worksheet
        Private ReadOnly _file As String

        Friend Sub New(wb As Workbook, sheet As Worksheet, file As String)
            _wb = wb
            _sheet = sheet
            _file = file
        End Sub

        ''' <summary>Publish([Create]): writes the sheet as an HTML table.</summary>
        Public Sub Publish(Optional create As Object = Nothing)
            _wb.WriteHtml(_file, {_sheet})
        End Sub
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

    Public Class Tab
        Public Property Color As Object = False
    End Class

End Namespace
