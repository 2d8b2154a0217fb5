' Stand-in for Excel's formula engine, as far as the add-in's cells need it: literals (numbers, "text", TRUE/FALSE),
' A1 and sheet-qualified references and ranges, defined names, & + - * / and comparisons, parentheses, and calls of the
' add-in's registered functions (through the loader, with Excel-DNA's argument marshalling). No built-in worksheet functions.
Imports System.Collections.Generic
Imports System.Globalization
Imports System.Text.RegularExpressions
Imports ExcelDna.Integration

Namespace Excel

    Friend Class Formula
        Private Shared ReadOnly Tokens As New Regex("\s*(?:(?<s>""(?:[^""]|"""")*"")|(?<r>(?:(?:'[^']+'|[A-Za-z_][\w.]*)!)?\$?[A-Za-z]{1,3}\$?\d+(?::\$?[A-Za-z]{1,3}\$?\d+)?(?![\w(]))|(?<n>\d+(?:\.\d+)?(?:[eE][-+]?\d+)?)|(?<i>[A-Za-z_\\][\w.]*)|(?<o><>|<=|>=|[-+*/&=<>(),]))")
        Private ReadOnly _sheet As Worksheet
        Private ReadOnly _tokens As New List(Of KeyValuePair(Of String, String))
        Private _pos As Integer

        Friend Sub New(sheet As Worksheet, text As String)
            _sheet = sheet
            Dim at = 0
            For Each m As Match In Tokens.Matches(text)
                If m.Index <> at Then Exit For
                at += m.Length
                For Each g In {"s", "r", "n", "i", "o"}
                    If m.Groups(g).Success Then _tokens.Add(New KeyValuePair(Of String, String)(g, m.Groups(g).Value))
                Next
            Next
            If text.Substring(at).Trim() <> "" Then _tokens.Add(New KeyValuePair(Of String, String)("?", text.Substring(at)))
        End Sub

        ''' <summary>The formula's value: a scalar, an ExcelError, an array from a function, or an ExcelReference for a bare reference.</summary>
        Friend Function Evaluate() As Object
            Try
                Dim v = Compare()
                If _pos < _tokens.Count Then Return ExcelError.ExcelErrorName
                Return v
            Catch ex As FormatException
                Return ExcelError.ExcelErrorName
            End Try
        End Function

        Private Function Peek() As String
            Return If(_pos < _tokens.Count AndAlso _tokens(_pos).Key = "o", _tokens(_pos).Value, Nothing)
        End Function

        Private Function Compare() As Object
            Dim a = Concat()
            While {"=", "<>", "<", ">", "<=", ">="}.Contains(Peek())
                Dim op = _tokens(_pos).Value
                _pos += 1
                Dim x = Scalar(a), y = Scalar(Concat())
                If TypeOf x Is ExcelError Then Return x
                If TypeOf y Is ExcelError Then Return y
                Dim c = If(TypeOf x Is Double AndAlso TypeOf y Is Double, CDbl(x).CompareTo(CDbl(y)), String.Compare(Convert.ToString(x, CultureInfo.InvariantCulture), Convert.ToString(y, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase))
                a = (op = "=" AndAlso c = 0) OrElse (op = "<>" AndAlso c <> 0) OrElse (op = "<" AndAlso c < 0) OrElse (op = ">" AndAlso c > 0) OrElse (op = "<=" AndAlso c <= 0) OrElse (op = ">=" AndAlso c >= 0)
            End While
            Return a
        End Function

        Private Function Concat() As Object
            Dim a = Additive()
            While Peek() = "&"
                _pos += 1
                Dim x = Scalar(a), y = Scalar(Additive())
                If TypeOf x Is ExcelError Then Return x
                If TypeOf y Is ExcelError Then Return y
                a = Text(x) & Text(y)
            End While
            Return a
        End Function

        Private Function Additive() As Object
            Dim a = Term()
            While Peek() = "+" OrElse Peek() = "-"
                Dim op = _tokens(_pos).Value
                _pos += 1
                a = Arith(a, Term(), op)
            End While
            Return a
        End Function

        Private Function Term() As Object
            Dim a = Unary()
            While Peek() = "*" OrElse Peek() = "/"
                Dim op = _tokens(_pos).Value
                _pos += 1
                a = Arith(a, Unary(), op)
            End While
            Return a
        End Function

        Private Function Unary() As Object
            If Peek() = "-" Then
                _pos += 1
                Return Arith(0.0, Unary(), "-")
            End If
            If Peek() = "+" Then _pos += 1
            Return Primary()
        End Function

        Private Function Arith(a As Object, b As Object, op As String) As Object
            Dim x = Scalar(a), y = Scalar(b)
            If TypeOf x Is ExcelError Then Return x
            If TypeOf y Is ExcelError Then Return y
            Dim dx, dy As Double
            If Not Number(x, dx) OrElse Not Number(y, dy) Then Return ExcelError.ExcelErrorValue
            Select Case op
                Case "+" : Return dx + dy
                Case "-" : Return dx - dy
                Case "*" : Return dx * dy
            End Select
            If dy = 0 Then Return ExcelError.ExcelErrorDiv0
            Return dx / dy
        End Function

        Private Shared Function Number(v As Object, ByRef d As Double) As Boolean
            If v Is Nothing OrElse TypeOf v Is ExcelEmpty Then d = 0 : Return True
            If TypeOf v Is Boolean Then d = If(CBool(v), 1, 0) : Return True
            If TypeOf v Is DateTime Then d = CDate(v).ToOADate() : Return True
            Return Double.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, d)
        End Function

        Private Shared Function Text(v As Object) As String
            If v Is Nothing OrElse TypeOf v Is ExcelEmpty Then Return ""
            If TypeOf v Is Boolean Then Return If(CBool(v), "TRUE", "FALSE")
            Return Convert.ToString(v, CultureInfo.InvariantCulture)
        End Function

        ''' <summary>A reference's single value (the top-left cell of a block) for operators.</summary>
        Private Shared Function Scalar(v As Object) As Object
            If TypeOf v Is ExcelReference Then v = DirectCast(v, ExcelReference).GetValue()
            If TypeOf v Is Object(,) Then v = DirectCast(v, Object(,))(0, 0)
            Return v
        End Function

        Private Function Primary() As Object
            If _pos >= _tokens.Count Then Throw New FormatException()
            Dim t = _tokens(_pos)
            _pos += 1
            Select Case t.Key
                Case "s" : Return t.Value.Substring(1, t.Value.Length - 2).Replace("""""", """")
                Case "n" : Return Double.Parse(t.Value, CultureInfo.InvariantCulture)
                Case "r"
                    Dim r = _sheet.Parent.Resolve(t.Value, _sheet)
                    If r Is Nothing Then Return ExcelError.ExcelErrorRef
                    Return r.Reference()
                Case "o"
                    If t.Value <> "(" Then Throw New FormatException()
                    Dim v = Compare()
                    Expect(")")
                    Return v
                Case "i"
                    If Peek() = "(" Then Return [Call](t.Value)
                    If String.Equals(t.Value, "TRUE", StringComparison.OrdinalIgnoreCase) Then Return True
                    If String.Equals(t.Value, "FALSE", StringComparison.OrdinalIgnoreCase) Then Return False
                    Dim named = _sheet.Parent.Resolve(t.Value, _sheet)
                    If named Is Nothing Then Return ExcelError.ExcelErrorName
                    Return named.Reference()
            End Select
            Throw New FormatException()
        End Function

        Private Sub Expect(op As String)
            If Peek() <> op Then Throw New FormatException()
            _pos += 1
        End Sub

        ''' <summary>A registered function of the add-in; an omitted argument is ExcelMissing.</summary>
        Private Function [Call](name As String) As Object
            Expect("(")
            Dim args As New List(Of Object)
            If Peek() = ")" Then
                _pos += 1
            Else
                Do
                    If Peek() = "," OrElse Peek() = ")" Then args.Add(ExcelMissing.Value) Else args.Add(Compare())
                    If Peek() = ")" Then _pos += 1 : Exit Do
                    Expect(",")
                Loop
            End If
            Return _sheet.Parent.App.Loader.Call(name, args.ToArray())
        End Function
    End Class

End Namespace
