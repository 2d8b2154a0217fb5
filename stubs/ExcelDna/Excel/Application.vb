' Stand-in for the Excel Application object that galrarix.XLAddin reaches late-bound (ExcelDnaUtil.Application): workbooks,
' the active sheet/cell/selection, Caller, calculation (raising AfterCalculate to the add-in's event sinks through the
' connection point {00024413-...}), Run/OnTime for macros, command bars, the XLL callbacks (xlfCaller, xlCoerce,
' xlfReftext, xlcMessage). Only the member names the add-in calls, spelled as it spells them. It is also the
' "Excel.Application" that 004's export creates (CreateObject finds it by its type name): AddIns (the add-ins listed
' by the .dna files beside the host, loaded when Installed), Sheets, Goto and Quit.
Imports System.Collections.Generic
Imports System.Linq
Imports System.Reflection
Imports System.Xml.Linq
Imports System.Runtime.InteropServices.ComTypes
Imports ExcelDna.Integration
Imports ExcelDna.Integration.CustomUI

Namespace Excel

    Public Class Application
        Implements IConnectionPointContainer

        Public Const xlCalculationAutomatic As Integer = -4105
        Public Const xlCalculationManual As Integer = -4135

        Private ReadOnly _events As New EventPoint(Me)
        Private ReadOnly _pending As New List(Of String)
        Private _depth As Integer
        Private _calculating As Integer
        Friend ReadOnly SheetsById As New Dictionary(Of Integer, Worksheet)
        Friend Selected As Range
        Private ReadOnly _addIns As New AddIns(Me)

        Public ReadOnly Property Loader As New AddinLoader()
        Public ReadOnly Property Workbooks As Workbooks
        Public Property Caller As Object
        Private _calculation As Integer = xlCalculationAutomatic
        Public ReadOnly Property CalculationVersion As Integer = 1
        Public Property CutCopyMode As Object = False
        Public Property DisplayAlerts As Boolean = True
        Public Property Interactive As Boolean = True
        Public Property ScreenUpdating As Boolean = True
        Public Property Visible As Boolean = True
        Public Property StatusBar As Object = False
        Public Property UserControl As Boolean = True
        Public Property PrintCommunication As Boolean = True
        Public Property AlertBeforeOverwriting As Boolean = True
        Public Property IgnoreRemoteRequests As Boolean
        Public ReadOnly Property Left As Double = 0
        Public ReadOnly Property Top As Double = 0
        Public ReadOnly Property ActiveWindow As New Window(Me)
        Public ReadOnly Property Windows As New WindowList(ActiveWindow)

        ''' <summary>xlCalculationAutomatic or xlCalculationManual (the add-in sets its own enum values).</summary>
        Public Property Calculation As Object
            Get
                Return _calculation
            End Get
            Set(v As Object)
                _calculation = CInt(v)
            End Set
        End Property

        ''' <summary>Becomes the host's root object: ExcelDnaUtil.Application, XlCall and Application.Run answer through it.</summary>
        Public Sub New()
            Workbooks = New Workbooks(Me)
            ' Excel's own context menus that the add-in extends.
            For Each bar In {"Cell", "List Range Popup", "Excel Control"}
                If ExcelCommandBarUtil.GetCommandBars()(bar) Is Nothing Then ExcelCommandBarUtil.GetCommandBars().Add(bar)
            Next
            _hostBefore = Host.Application
            _xllBefore = Host.Xll
            Host.Application = Me
            Host.Xll = AddressOf Xll
        End Sub

        ' The Excel that hosted the add-in before this one: a program's own Excel (CreateObject, as 004's export makes it) is
        ' a process of its own, and when it quits the add-in's Excel is the host again.
        Private ReadOnly _hostBefore As Object
        Private ReadOnly _xllBefore As Func(Of Integer, Object(), Object)

        Public ReadOnly Property ActiveWorkbook As Workbook
            Get
                Return If(ActiveSheet Is Nothing, Nothing, ActiveSheet.Parent)
            End Get
        End Property

        Public ReadOnly Property ActiveSheet As Worksheet
            Get
                Return If(Selected Is Nothing, Nothing, Selected.Sheet)
            End Get
        End Property

        Public ReadOnly Property ActiveCell As Range
            Get
                Return If(Selected Is Nothing, Nothing, Selected.Cell(1, 1))
            End Get
        End Property

        Public ReadOnly Property Selection As Range
            Get
                Return Selected
            End Get
        End Property

        ''' <summary>An address on the active sheet, or a sheet-qualified one.</summary>
        Public ReadOnly Property Range(address As Object) As Range
            Get
                Return ActiveSheet.Range(address)
            End Get
        End Property

        ''' <summary>A sheet of the active workbook, by name or 1-based index.</summary>
        Public ReadOnly Property Sheets(index As Object) As Worksheet
            Get
                Return ActiveWorkbook.Worksheets.Item(index)
            End Get
        End Property

        ''' <summary>Selects an address or defined name of the active sheet.</summary>
        Public Sub [Goto](reference As Object)
            Range(reference).Select()
        End Sub

        Public ReadOnly Property AddIns As AddIns
            Get
                Return _addIns
            End Get
        End Property

        Public ReadOnly Property AddIns(index As Object) As AddIn
            Get
                Return _addIns.Item(index)
            End Get
        End Property

        ''' <summary>Closes the workbooks without saving, then unloads the add-ins (AutoClose).</summary>
        Public Sub Quit()
            For Each wb In Workbooks.Items.ToList()
                wb.Close(False)
            Next
            Loader.Unload()
            If Host.Application Is Me AndAlso _hostBefore IsNot Nothing Then
                Host.Application = _hostBefore
                Host.Xll = _xllBefore
            End If
        End Sub

        Public ReadOnly Property CommandBars As OfficeBars
            Get
                Return New OfficeBars()
            End Get
        End Property

        Public ReadOnly Property CommandBars(name As Object) As OfficeBar
            Get
                Dim bar As CommandBar = ExcelCommandBarUtil.GetCommandBars()(CStr(name))
                If bar Is Nothing Then Throw New ArgumentException("No command bar " & CStr(name))
                Return New OfficeBar(bar)
            End Get
        End Property

        Public ReadOnly Property Dialogs(id As Object) As Dialog
            Get
                Return New Dialog()
            End Get
        End Property

        ''' <summary>The overlap of two ranges on one sheet, or Nothing.</summary>
        Public ReadOnly Property Intersect(arg1 As Object, arg2 As Object) As Range
            Get
                Dim a = TryCast(arg1, Range), b = TryCast(arg2, Range)
                If a Is Nothing OrElse b Is Nothing OrElse a.Sheet IsNot b.Sheet Then Return Nothing
                Dim r1 = Math.Max(a.R1, b.R1), c1 = Math.Max(a.C1, b.C1), r2 = Math.Min(a.R2, b.R2), c2 = Math.Min(a.C2, b.C2)
                If r1 > r2 OrElse c1 > c2 Then Return Nothing
                Return New Range(a.Sheet, r1, c1, r2, c2)
            End Get
        End Property

        ''' <summary>Runs a macro of the add-in by name with its arguments; one no add-in registered fails, as in Excel.</summary>
        Public Function Run(macro As Object, ParamArray args() As Object) As Object
            If Not Loader.Registered.Contains(CStr(macro), StringComparer.OrdinalIgnoreCase) Then Throw New ArgumentException("Cannot run the macro '" & CStr(macro) & "'. The macro may not be available in this workbook.")
            _depth += 1
            Try
                Return Loader.Call(CStr(macro), args)
            Finally
                _depth -= 1
                RunPending()
            End Try
        End Function

        ''' <summary>A user's click on a shape: its sheet is the active one and its OnAction macro runs with Caller the shape's name.</summary>
        Public Sub ClickShape(shape As Shape)
            shape.Sheet.Activate()
            Dim saved = Caller
            Caller = shape.Name
            _depth += 1
            Try
                Loader.Run(shape.OnAction)
            Finally
                _depth -= 1
                Caller = saved
                RunPending()
            End Try
        End Sub

        ''' <summary>A double-click on the active cell, as a user's: SheetBeforeDoubleClick(Sh, Target, Cancel) goes to the add-in's sinks.</summary>
        Public Sub DoubleClick()
            RaiseHostEvent("SheetBeforeDoubleClick", ActiveSheet, ActiveCell, False)
        End Sub

        ''' <summary>Schedules a macro (EarliestTime, Procedure, LatestTime); it runs once the current macro or recalculation is done.</summary>
        Public Sub OnTime(earliestTime As Object, procedure As Object, latestTime As Object)
            _pending.Add(CStr(procedure))
            If _depth = 0 Then RunPending()
        End Sub

        Private Sub RunPending()
            If _depth > 0 Then Return
            While _pending.Count > 0
                Dim m = _pending(0)
                _pending.RemoveAt(0)
                Run(m)
            End While
        End Sub

        Public Sub UnDo()
        End Sub

        Public Sub Calculate()
            Recalculate(Nothing)
        End Sub

        Public Sub CalculateFullRebuild()
            Recalculate(Nothing)
        End Sub

        ''' <summary>Evaluates the formula cells (all of them, or those of one range), then raises AfterCalculate, in a macro too, as Excel
        ''' does once the calculation is done (the add-in's Recalculate Worksheet leaves its tables to it).</summary>
        Friend Sub Recalculate(only As Range)
            _depth += 1
            _calculating += 1
            Try
                For Each wb As Workbook In Workbooks.Items
                    For Each ws As Worksheet In wb.Worksheets.Items
                        For Each key In ws.FormulaKeys()
                            Dim c = ws.CellAt(key)
                            If only Is Nothing OrElse only.Contains(ws, c.Row, c.Col) Then ws.Evaluate(c)
                        Next
                    Next
                Next
            Finally
                _depth -= 1
                _calculating -= 1
            End Try
            If _calculating = 0 Then RaiseHostEvent("AfterCalculate")
            RunPending()
        End Sub

        ''' <summary>Calls the event method of that name on every advised sink; returns the arguments as the sinks left them (ref Cancel).</summary>
        Friend Function RaiseHostEvent(name As String, ParamArray args() As Object) As Object()
            For Each sink In New List(Of Object)(_events.Sinks.Values)
                Dim m = sink.GetType().GetMethod(name, BindingFlags.Public Or BindingFlags.Instance)
                If m IsNot Nothing Then m.Invoke(sink, args)
            Next
            Return args
        End Function

        ''' <summary>The XLL callbacks the add-in makes through XlCall.</summary>
        Private Function Xll(fn As Integer, args As Object()) As Object
            Select Case fn
                Case XlCall.xlfCaller
                    Dim r = TryCast(Caller, Range)
                    If r Is Nothing Then Throw New InvalidOperationException("Not called from a cell")
                    Return r.Reference()
                Case XlCall.xlCoerce
                    Dim ref = DirectCast(args(0), ExcelReference)
                    Return RangeOf(ref).CoercedValue()
                Case XlCall.xlfReftext
                    Return RangeOf(DirectCast(args(0), ExcelReference)).Address(True, True, 1, True)
                Case XlCall.xlcMessage
                    StatusBar = If(CBool(args(0)) AndAlso args.Length > 1, args(1), False)
                    Return True
            End Select
            Throw New NotSupportedException("XLL function " & fn)
        End Function

        Friend Function RangeOf(ref As ExcelReference) As Range
            Return New Range(SheetsById(ref.SheetId.ToInt32()), ref.RowFirst + 1, ref.ColumnFirst + 1, ref.RowLast + 1, ref.ColumnLast + 1)
        End Function

        Friend Sub Activated(ws As Worksheet)
            If Selected IsNot Nothing AndAlso Selected.Sheet Is ws Then Return
            Selected = New Range(ws, 1, 1, 1, 1)
            RaiseHostEvent("SheetActivate", ws)
        End Sub

        Public Sub EnumConnectionPoints(ByRef ppEnum As IEnumConnectionPoints) Implements IConnectionPointContainer.EnumConnectionPoints
            Throw New NotImplementedException()
        End Sub

        Public Sub FindConnectionPoint(ByRef riid As Guid, ByRef ppCP As IConnectionPoint) Implements IConnectionPointContainer.FindConnectionPoint
            If riid <> EventPoint.AppEvents Then Throw New ArgumentException("No connection point " & riid.ToString())
            ppCP = _events
        End Sub
    End Class

    ''' <summary>The AppEvents connection point: keeps the advised sinks.</summary>
    Friend Class EventPoint
        Implements IConnectionPoint

        Public Shared ReadOnly AppEvents As New Guid("00024413-0000-0000-C000-000000000046")
        Private ReadOnly _app As Application
        Private _next As Integer
        Friend ReadOnly Sinks As New Dictionary(Of Integer, Object)

        Friend Sub New(app As Application)
            _app = app
        End Sub

        Public Sub GetConnectionInterface(ByRef pIID As Guid) Implements IConnectionPoint.GetConnectionInterface
            pIID = AppEvents
        End Sub

        Public Sub GetConnectionPointContainer(ByRef ppCPC As IConnectionPointContainer) Implements IConnectionPoint.GetConnectionPointContainer
            ppCPC = _app
        End Sub

        Public Sub Advise(pUnkSink As Object, ByRef pdwCookie As Integer) Implements IConnectionPoint.Advise
            _next += 1
            Sinks.Add(_next, pUnkSink)
            pdwCookie = _next
        End Sub

        Public Sub Unadvise(dwCookie As Integer) Implements IConnectionPoint.Unadvise
            Sinks.Remove(dwCookie)
        End Sub

        Public Sub EnumConnections(ByRef ppEnum As IEnumConnections) Implements IConnectionPoint.EnumConnections
            Throw New NotImplementedException()
        End Sub
    End Class

    ''' <summary>The add-ins Excel knows: here the Excel-DNA add-in files (.dna) in the host's folder.</summary>
    Public Class AddIns
        Private ReadOnly _items As New List(Of AddIn)

        Friend Sub New(app As Application)
            For Each file In IO.Directory.GetFiles(IO.Path.GetDirectoryName(GetType(AddIns).Assembly.Location), "*.dna").OrderBy(Function(f) f)
                _items.Add(New AddIn(app, file))
            Next
        End Sub

        Public ReadOnly Property Count As Integer
            Get
                Return _items.Count
            End Get
        End Property

        ''' <summary>By 1-based index.</summary>
        Public ReadOnly Property Item(index As Object) As AddIn
            Get
                Return _items(CInt(index) - 1)
            End Get
        End Property
    End Class

    ''' <summary>One add-in: Installed = True loads the .dna's ExternalLibrary assemblies (AutoOpen, ribbon), False unloads them.</summary>
    Public Class AddIn
        Private ReadOnly _app As Application
        Private ReadOnly _file As String
        Private _installed As Boolean

        Friend Sub New(app As Application, file As String)
            _app = app
            _file = file
        End Sub

        Public ReadOnly Property Name As String
            Get
                Return IO.Path.GetFileName(_file)
            End Get
        End Property

        Public Property Installed As Boolean
            Get
                Return _installed
            End Get
            Set(v As Boolean)
                If v = _installed Then Return
                If v Then
                    Dim dna = XElement.Load(_file)
                    If dna.Attribute("Name") IsNot Nothing Then Host.Library.Name = dna.Attribute("Name").Value
                    For Each library In dna.Elements("ExternalLibrary")
                        _app.Loader.Load(Assembly.LoadFrom(IO.Path.Combine(IO.Path.GetDirectoryName(_file), library.Attribute("Path").Value)))
                    Next
                Else
                    _app.Loader.Unload()
                End If
                _installed = v
            End Set
        End Property
    End Class

    Public Class Window
        Private ReadOnly _app As Application

        Friend Sub New(app As Application)
            _app = app
        End Sub

        Private _form As System.Windows.Forms.Form

        ''' <summary>Excel's window: a form never shown, so that a form the add-in shows with Excel as its owner has one.</summary>
        Public ReadOnly Property Hwnd As Integer
            Get
                If _form Is Nothing Then _form = New System.Windows.Forms.Form()
                Return _form.Handle.ToInt32()
            End Get
        End Property

        Public ReadOnly Property Top As Double = 0
        Public ReadOnly Property Left As Double = 0

        ''' <summary>No screen: the whole used area of the active sheet counts as visible.</summary>
        Public ReadOnly Property VisibleRange As Range
            Get
                Return _app.ActiveSheet.UsedRange
            End Get
        End Property

        Public ReadOnly Property SelectedSheets As Object
            Get
                Return _app.ActiveSheet
            End Get
        End Property

        Public Function PointsToScreenPixelsX(points As Object) As Integer
            Return CInt(points)
        End Function

        Public Function PointsToScreenPixelsY(points As Object) As Integer
            Return CInt(points)
        End Function
    End Class

    Public Class WindowList
        Private ReadOnly _window As Window

        Friend Sub New(window As Window)
            _window = window
        End Sub

        Public ReadOnly Property Item(index As Object) As Window
            Get
                If CInt(index) <> 1 Then Throw New ArgumentOutOfRangeException("index")
                Return _window
            End Get
        End Property
    End Class

    ''' <summary>A built-in dialog (the add-in opens the Function Wizard, 450): there is no screen, so Show returns at once.</summary>
    Public Class Dialog
        Public Function Show(ParamArray args() As Object) As Boolean
            Return False
        End Function
    End Class

End Namespace
