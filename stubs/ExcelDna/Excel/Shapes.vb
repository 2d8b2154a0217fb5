' Stand-in for a worksheet's drawing objects (Shapes, Shape, a cell's Comment) as galrarix.XLAddin calls them late-bound: AddShape puts an
' auto shape on the sheet, the add-in names it, writes its text and wires OnAction to a macro; a user's click on it
' (Application.ClickShape) runs that macro with Application.Caller the shape's name, as Excel runs a shape's macro.
Imports System.Collections
Imports System.Collections.Generic

Namespace Excel

    Public Class Shapes
        Private ReadOnly _sheet As Worksheet
        Friend ReadOnly Items As New List(Of Shape)

        Friend Sub New(sheet As Worksheet)
            _sheet = sheet
        End Sub

        Public ReadOnly Property Count As Integer
            Get
                Return Items.Count
            End Get
        End Property

        ''' <summary>By name, as the add-in looks up the shape a macro was run from.</summary>
        Public Function Item(index As Object) As Shape
            Dim s = Items.Find(Function(x) String.Equals(x.Name, CStr(index), StringComparison.OrdinalIgnoreCase))
            If s Is Nothing Then Throw New ArgumentException("No shape " & CStr(index))
            Return s
        End Function

        Public Function _NewEnum() As IEnumerator
            Return New List(Of Shape)(Items).GetEnumerator()
        End Function

        ''' <summary>AddShape(Type, Left, Top, Width, Height): an auto shape of that type, named "Shape n".</summary>
        Public Function AddShape(type As Object, left As Object, top As Object, width As Object, height As Object) As Shape
            Dim n = Items.Count + 1
            While Items.Exists(Function(x) x.Name = "Shape " & n)
                n += 1
            End While
            Dim s As New Shape(_sheet) With {.Name = "Shape " & n, .AutoShapeType = CInt(type), .Left = CSng(left), .Top = CSng(top), .Width = CSng(width), .Height = CSng(height)}
            Items.Add(s)
            Return s
        End Function
    End Class

    Public Class Shape
        Friend ReadOnly Sheet As Worksheet

        Friend Sub New(sheet As Worksheet)
            Me.Sheet = sheet
        End Sub

        Public Property Name As String
        Public Property AutoShapeType As Integer
        Public Property Left As Single
        Public Property Top As Single
        Public Property Width As Single
        Public Property Height As Single
        Public Property OnAction As String = ""
        Public ReadOnly Property TextFrame As New TextFrame()

        ''' <summary>The same shape on another sheet (Worksheet.Copy).</summary>
        Friend Function CopyTo(sheet As Worksheet) As Shape
            Dim s As New Shape(sheet) With {.Name = Name, .AutoShapeType = AutoShapeType, .Left = Left, .Top = Top, .Width = Width, .Height = Height, .OnAction = OnAction}
            s.TextFrame.Characters().Text = TextFrame.Characters().Text
            Return s
        End Function
    End Class

    ''' <summary>A cell's comment (Range.AddComment): its text is its shape's.</summary>
    Public Class Comment
        Friend Sub New(sheet As Worksheet)
            Shape = New Shape(sheet)
        End Sub

        Public ReadOnly Property Shape As Shape
        Public Property Visible As Boolean = True

        ''' <summary>Text([Text]): sets the text when given; returns it.</summary>
        Public Function Text(Optional value As Object = Nothing) As String
            If value IsNot Nothing AndAlso TypeOf value IsNot Reflection.Missing Then Shape.TextFrame.Characters().Text = CStr(value)
            Return Shape.TextFrame.Characters().Text
        End Function
    End Class

    ''' <summary>A shape's text: Characters() is the whole of it.</summary>
    Public Class TextFrame
        Private ReadOnly _characters As New Characters()

        Public Function Characters() As Characters
            Return _characters
        End Function
    End Class

    Public Class Characters
        Public Property Text As String = ""
    End Class

End Namespace
