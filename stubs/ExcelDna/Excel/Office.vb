' Stand-in for the Office command bars as Excel hands them out late-bound (Application.CommandBars): the add-in's context
' menus and popups. They wrap the command bars of the Excel-DNA stand-in (CustomUI.cs), so both views share one state.
Imports ExcelDna.Integration.CustomUI

Namespace Excel

    Public Class OfficeBars
        Public ReadOnly Property Count As Integer
            Get
                Return ExcelCommandBarUtil.GetCommandBars().Count
            End Get
        End Property

        ''' <summary>Add(Name, Position, MenuBar, Temporary).</summary>
        Public Function Add(name As Object, position As Object, menuBar As Object, temporary As Object) As OfficeBar
            Return New OfficeBar(ExcelCommandBarUtil.GetCommandBars().Add(CStr(name)))
        End Function
    End Class

    Public Class OfficeBar
        Private ReadOnly _bar As CommandBar

        Friend Sub New(bar As CommandBar)
            _bar = bar
        End Sub

        Public ReadOnly Property Name As String
            Get
                Return _bar.Name
            End Get
        End Property

        Public Property Visible As Boolean
            Get
                Return _bar.Visible
            End Get
            Set(v As Boolean)
                _bar.Visible = v
            End Set
        End Property

        Public ReadOnly Property Controls As OfficeControls
            Get
                Return New OfficeControls(_bar.Controls)
            End Get
        End Property

        Public ReadOnly Property Controls(index As Object) As OfficeControl
            Get
                Return New OfficeControl(_bar.Controls(CInt(index)))
            End Get
        End Property

        Public Sub Delete()
            _bar.Delete()
        End Sub

        ''' <summary>There is no screen: the popup's controls stay as they are, for the caller to run.</summary>
        Public Sub ShowPopup()
        End Sub

        Public Sub ShowPopup(x As Object, y As Object)
        End Sub
    End Class

    Public Class OfficeControls
        Private ReadOnly _controls As CommandBarControls

        Friend Sub New(controls As CommandBarControls)
            _controls = controls
        End Sub

        Public ReadOnly Property Count As Integer
            Get
                Return _controls.Count()
            End Get
        End Property

        Public ReadOnly Property Item(index As Object) As OfficeControl
            Get
                Return New OfficeControl(_controls(CInt(index)))
            End Get
        End Property

        ''' <summary>Add(Type): msoControlButton (1) or msoControlPopup (10).</summary>
        Public Function Add(type As Object) As OfficeControl
            Return New OfficeControl(_controls.Add(type))
        End Function
    End Class

    Public Class OfficeControl
        Private ReadOnly _control As CommandBarControl

        Friend Sub New(control As CommandBarControl)
            _control = control
        End Sub

        Public Property Caption As String
            Get
                Return _control.Caption
            End Get
            Set(v As String)
                _control.Caption = v
            End Set
        End Property

        Public Property Tag As String
            Get
                Return _control.Tag
            End Get
            Set(v As String)
                _control.Tag = v
            End Set
        End Property

        Public Property OnAction As String
            Get
                Return _control.OnAction
            End Get
            Set(v As String)
                _control.OnAction = v
            End Set
        End Property

        Public Property BeginGroup As Boolean
            Get
                Return _control.BeginGroup
            End Get
            Set(v As Boolean)
                _control.BeginGroup = v
            End Set
        End Property

        Public Property Style As Integer
            Get
                Return _control.Style
            End Get
            Set(v As Integer)
                _control.Style = v
            End Set
        End Property

        Public Property Picture As Object
            Get
                Return _control.Picture
            End Get
            Set(v As Object)
                _control.Picture = v
            End Set
        End Property

        Public Property Mask As Object
            Get
                Return _control.Mask
            End Get
            Set(v As Object)
                _control.Mask = v
            End Set
        End Property

        Public ReadOnly Property Controls As OfficeControls
            Get
                Return New OfficeControls(DirectCast(_control, CommandBarPopup).Controls)
            End Get
        End Property

        Public Sub Delete()
            _control.Delete()
        End Sub
    End Class

End Namespace
