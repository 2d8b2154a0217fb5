using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace galrarix.Eval
{
    /// <summary>
    /// Evaluates the product's expression text (see eParserSyntax for the accepted spellings).
    /// Literals: numbers, "text" or 'text' (a doubled quote stands for itself), true, false,
    /// null/nothing (also written Null()). Operators, lowest first: or/||, and/&amp;&amp;, not/!, comparisons
    /// (= == &lt;&gt; != &lt; &gt; &lt;= &gt;=), &amp; (join), + - (+ joins when a side is text),
    /// * / \ mod %, unary -, ^. IIF/IF(condition, whenTrue, whenFalse) evaluates one branch.
    /// Any other name is a public method, property or field of the objects handed to
    /// AddEnvironmentFunctions, searched in the order they were added; results can be followed by
    /// .Member, .Method(...) and [index]. Names match ignoring case unless caseSensitive.
    /// Parse throws on malformed text or an unknown name (blank text gives opCode.none); reading
    /// value throws what a called function throws.
    /// </summary>
    public class Evaluator
    {
        /// <summary>Base of parse results; Parse returns an opCode.</summary>
        public abstract class Item
        {
            public abstract object value { get; }
        }

        public eParserSyntax syntax;
        public bool caseSensitive;
        private readonly List<object> _environment = new List<object>();

        public Evaluator() : this(eParserSyntax.VB, false)
        {
        }

        public Evaluator(eParserSyntax syntax) : this(syntax, false)
        {
        }

        public Evaluator(eParserSyntax syntax, bool caseSensitive)
        {
            this.syntax = syntax;
            this.caseSensitive = caseSensitive;
        }

        /// <summary>Makes the public members of obj callable by name from expressions; null is ignored.</summary>
        public void AddEnvironmentFunctions(object obj)
        {
            if (obj != null && !_environment.Contains(obj))
            {
                _environment.Add(obj);
            }
        }

        public opCode Parse(string expression)
        {
            return new Parser(this, expression ?? "").ParseAll();
        }

        private BindingFlags Flags
        {
            get { return BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy | (caseSensitive ? 0 : BindingFlags.IgnoreCase); }
        }

        private StringComparison NameComparison
        {
            get { return caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase; }
        }

        private bool HasMember(string name)
        {
            foreach (object env in _environment)
            {
                Type t = env.GetType();
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name.Equals(name, NameComparison) && !m.IsSpecialName)
                    {
                        return true;
                    }
                }
                if (FindValueMember(t, name) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The property (without index) or field called name, an exact-case match first.</summary>
        private MemberInfo FindValueMember(Type t, string name)
        {
            MemberInfo found = null;
            foreach (MemberInfo m in t.GetMembers(Flags))
            {
                if ((m is FieldInfo || (m is PropertyInfo && ((PropertyInfo)m).GetIndexParameters().Length == 0 && ((PropertyInfo)m).CanRead))
                    && m.Name.Equals(name, NameComparison))
                {
                    if (m.Name == name)
                    {
                        return m;
                    }
                    found = found ?? m;
                }
            }
            return found;
        }

        //------------------------------------------
        // TOKENS AND PARSER
        //------------------------------------------
        private enum Tk { Number, Text, Name, Op, End }

        private sealed class Token
        {
            public Tk kind;
            public string text;
            public object value;
            public int pos;
        }

        private sealed class Parser
        {
            private readonly Evaluator _eval;
            private readonly string _src;
            private readonly List<Token> _tokens = new List<Token>();
            private int _i;

            public Parser(Evaluator eval, string src)
            {
                _eval = eval;
                _src = src;
                Tokenize();
            }

            private Exception Error(string message, int pos)
            {
                return new Exception("Expression error at position " + (pos + 1) + ": " + message + "\r\n" + _src);
            }

            private void Tokenize()
            {
                int p = 0;
                while (true)
                {
                    while (p < _src.Length && char.IsWhiteSpace(_src[p])) p++;
                    if (p >= _src.Length)
                    {
                        _tokens.Add(new Token { kind = Tk.End, text = "", pos = p });
                        return;
                    }
                    char c = _src[p];
                    int start = p;
                    if (char.IsDigit(c) || (c == '.' && p + 1 < _src.Length && char.IsDigit(_src[p + 1])))
                    {
                        while (p < _src.Length && (char.IsDigit(_src[p]) || _src[p] == '.')) p++;
                        if (p < _src.Length && (_src[p] == 'e' || _src[p] == 'E') && p + 1 < _src.Length
                            && (char.IsDigit(_src[p + 1]) || ((_src[p + 1] == '+' || _src[p + 1] == '-') && p + 2 < _src.Length && char.IsDigit(_src[p + 2]))))
                        {
                            p += 2;
                            while (p < _src.Length && char.IsDigit(_src[p])) p++;
                        }
                        string num = _src.Substring(start, p - start);
                        object v;
                        int iv;
                        long lv;
                        double dv;
                        if (int.TryParse(num, NumberStyles.None, CultureInfo.InvariantCulture, out iv)) v = iv;
                        else if (long.TryParse(num, NumberStyles.None, CultureInfo.InvariantCulture, out lv)) v = lv;
                        else if (double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out dv)) v = dv;
                        else throw Error("bad number '" + num + "'", start);
                        _tokens.Add(new Token { kind = Tk.Number, text = num, value = v, pos = start });
                    }
                    else if (c == '"' || c == '\'')
                    {
                        StringBuilder sb = new StringBuilder();
                        p++;
                        while (true)
                        {
                            if (p >= _src.Length) throw Error("text has no closing " + c, start);
                            if (_src[p] == c)
                            {
                                if (p + 1 < _src.Length && _src[p + 1] == c)
                                {
                                    sb.Append(c);
                                    p += 2;
                                    continue;
                                }
                                p++;
                                break;
                            }
                            sb.Append(_src[p++]);
                        }
                        _tokens.Add(new Token { kind = Tk.Text, text = _src.Substring(start, p - start), value = sb.ToString(), pos = start });
                    }
                    else if (char.IsLetter(c) || c == '_')
                    {
                        while (p < _src.Length && (char.IsLetterOrDigit(_src[p]) || _src[p] == '_')) p++;
                        _tokens.Add(new Token { kind = Tk.Name, text = _src.Substring(start, p - start), pos = start });
                    }
                    else
                    {
                        string two = p + 1 < _src.Length ? _src.Substring(p, 2) : "";
                        if (two == "&&" || two == "||" || two == "==" || two == "!=" || two == "<>" || two == "<=" || two == ">=")
                        {
                            p += 2;
                            _tokens.Add(new Token { kind = Tk.Op, text = two, pos = start });
                        }
                        else if ("()[],.+-*/\\%^&!=<>".IndexOf(c) >= 0)
                        {
                            p++;
                            _tokens.Add(new Token { kind = Tk.Op, text = c.ToString(), pos = start });
                        }
                        else
                        {
                            throw Error("unexpected character '" + c + "'", start);
                        }
                    }
                }
            }

            private Token Peek { get { return _tokens[_i]; } }

            private bool IsOp(string op)
            {
                return Peek.kind == Tk.Op && Peek.text == op;
            }

            private bool IsWord(string word)
            {
                return Peek.kind == Tk.Name && Peek.text.Equals(word, StringComparison.OrdinalIgnoreCase);
            }

            private void Expect(string op)
            {
                if (!IsOp(op))
                {
                    throw Error("'" + op + "' expected" + (Peek.kind == Tk.End ? " before the end" : " but found '" + Peek.text + "'"), Peek.pos);
                }
                _i++;
            }

            public opCode ParseAll()
            {
                if (Peek.kind == Tk.End)
                {
                    // Blank text, as "_Expression()" gives, has no value.
                    return opCode.none;
                }
                opCode result = ParseOr();
                if (Peek.kind != Tk.End)
                {
                    throw Error("unexpected '" + Peek.text + "'", Peek.pos);
                }
                return result;
            }

            private opCode ParseOr()
            {
                opCode left = ParseAnd();
                while (IsOp("||") || IsWord("or") || IsWord("orelse"))
                {
                    _i++;
                    left = new Logical(false, left, ParseAnd());
                }
                return left;
            }

            private opCode ParseAnd()
            {
                opCode left = ParseNot();
                while (IsOp("&&") || IsWord("and") || IsWord("andalso"))
                {
                    _i++;
                    left = new Logical(true, left, ParseNot());
                }
                return left;
            }

            private opCode ParseNot()
            {
                if (IsOp("!") || IsWord("not"))
                {
                    _i++;
                    return new Unary("not", ParseNot());
                }
                return ParseCompare();
            }

            private opCode ParseCompare()
            {
                opCode left = ParseJoin();
                while (Peek.kind == Tk.Op && (Peek.text == "=" || Peek.text == "==" || Peek.text == "<>" || Peek.text == "!="
                    || Peek.text == "<" || Peek.text == ">" || Peek.text == "<=" || Peek.text == ">="))
                {
                    string op = Peek.text;
                    _i++;
                    left = new Binary(_eval, op, left, ParseJoin());
                }
                return left;
            }

            private opCode ParseJoin()
            {
                opCode left = ParseAdd();
                while (IsOp("&"))
                {
                    _i++;
                    left = new Binary(_eval, "&", left, ParseAdd());
                }
                return left;
            }

            private opCode ParseAdd()
            {
                opCode left = ParseMul();
                while (IsOp("+") || IsOp("-"))
                {
                    string op = Peek.text;
                    _i++;
                    left = new Binary(_eval, op, left, ParseMul());
                }
                return left;
            }

            private opCode ParseMul()
            {
                opCode left = ParseUnary();
                while (IsOp("*") || IsOp("/") || IsOp("\\") || IsOp("%") || IsWord("mod"))
                {
                    string op = IsWord("mod") ? "%" : Peek.text;
                    _i++;
                    left = new Binary(_eval, op, left, ParseUnary());
                }
                return left;
            }

            private opCode ParseUnary()
            {
                if (IsOp("-") || IsOp("+"))
                {
                    string op = Peek.text;
                    _i++;
                    return new Unary(op, ParseUnary());
                }
                opCode left = ParsePostfix();
                if (IsOp("^"))
                {
                    _i++;
                    return new Binary(_eval, "^", left, ParseUnary());
                }
                return left;
            }

            private List<opCode> ParseArguments()
            {
                Expect("(");
                List<opCode> args = new List<opCode>();
                if (!IsOp(")"))
                {
                    do
                    {
                        args.Add(ParseOr());
                    }
                    while (IsOp(",") && ++_i > 0);
                }
                Expect(")");
                return args;
            }

            private opCode ParsePostfix()
            {
                opCode node = ParsePrimary();
                while (true)
                {
                    if (IsOp("."))
                    {
                        _i++;
                        if (Peek.kind != Tk.Name)
                        {
                            throw Error("member name expected after '.'", Peek.pos);
                        }
                        string name = Peek.text;
                        _i++;
                        node = new Member(_eval, node, name, IsOp("(") ? ParseArguments() : null);
                    }
                    else if (IsOp("["))
                    {
                        _i++;
                        List<opCode> args = new List<opCode> { ParseOr() };
                        while (IsOp(","))
                        {
                            _i++;
                            args.Add(ParseOr());
                        }
                        Expect("]");
                        node = new Member(_eval, node, null, args);
                    }
                    else
                    {
                        return node;
                    }
                }
            }

            private opCode ParsePrimary()
            {
                Token t = Peek;
                switch (t.kind)
                {
                    case Tk.Number:
                    case Tk.Text:
                        _i++;
                        return new Constant(t.value);
                    case Tk.Op:
                        if (t.text == "(")
                        {
                            _i++;
                            opCode inner = ParseOr();
                            Expect(")");
                            return inner;
                        }
                        break;
                    case Tk.Name:
                        _i++;
                        string lower = t.text.ToLowerInvariant();
                        if (lower == "true" || lower == "false")
                        {
                            return new Constant(lower == "true");
                        }
                        if (lower == "null" || lower == "nothing")
                        {
                            // Null() as the program writes it (writeback's empty values, output overrides).
                            if (IsOp("(") && _tokens[_i + 1].kind == Tk.Op && _tokens[_i + 1].text == ")")
                            {
                                _i += 2;
                            }
                            return new Constant(null);
                        }
                        if (IsOp("("))
                        {
                            if (lower == "iif" || lower == "if")
                            {
                                int pos = Peek.pos;
                                List<opCode> args = ParseArguments();
                                if (args.Count != 3)
                                {
                                    throw Error(t.text + " takes 3 arguments (condition, whenTrue, whenFalse)", pos);
                                }
                                return new Conditional(args[0], args[1], args[2]);
                            }
                            if (!_eval.HasMember(t.text))
                            {
                                throw Error("unknown function '" + t.text + "'", t.pos);
                            }
                            return new Member(_eval, null, t.text, ParseArguments());
                        }
                        if (!_eval.HasMember(t.text))
                        {
                            throw Error("unknown name '" + t.text + "'", t.pos);
                        }
                        return new Member(_eval, null, t.text, null);
                }
                throw Error(t.kind == Tk.End ? "value expected before the end" : "unexpected '" + t.text + "'", t.pos);
            }
        }

        //------------------------------------------
        // NODES
        //------------------------------------------
        internal sealed class Constant : opCode
        {
            private readonly object _value;

            public Constant(object value)
            {
                _value = value;
            }

            public override object value { get { return _value; } }
        }

        private sealed class Conditional : opCode
        {
            private readonly opCode _test, _whenTrue, _whenFalse;

            public Conditional(opCode test, opCode whenTrue, opCode whenFalse)
            {
                _test = test;
                _whenTrue = whenTrue;
                _whenFalse = whenFalse;
            }

            public override object value { get { return ToBool(_test.value) ? _whenTrue.value : _whenFalse.value; } }
        }

        private sealed class Logical : opCode
        {
            private readonly bool _isAnd;
            private readonly opCode _left, _right;

            public Logical(bool isAnd, opCode left, opCode right)
            {
                _isAnd = isAnd;
                _left = left;
                _right = right;
            }

            public override object value
            {
                get
                {
                    bool l = ToBool(_left.value);
                    if (_isAnd ? !l : l)
                    {
                        return l;
                    }
                    return ToBool(_right.value);
                }
            }
        }

        private sealed class Unary : opCode
        {
            private readonly string _op;
            private readonly opCode _operand;

            public Unary(string op, opCode operand)
            {
                _op = op;
                _operand = operand;
            }

            public override object value
            {
                get
                {
                    object v = _operand.value;
                    if (_op == "not")
                    {
                        return !ToBool(v);
                    }
                    if (_op == "+")
                    {
                        return v;
                    }
                    return Arithmetic("-", 0, v);
                }
            }
        }

        private sealed class Binary : opCode
        {
            private readonly Evaluator _eval;
            private readonly string _op;
            private readonly opCode _left, _right;

            public Binary(Evaluator eval, string op, opCode left, opCode right)
            {
                _eval = eval;
                _op = op;
                _left = left;
                _right = right;
            }

            public override object value
            {
                get
                {
                    object l = _left.value;
                    object r = _right.value;
                    switch (_op)
                    {
                        case "&":
                            return ToText(l) + ToText(r);
                        case "+":
                            if (l is string || r is string || l is char || r is char)
                            {
                                return ToText(l) + ToText(r);
                            }
                            return Arithmetic(_op, l, r);
                        case "-":
                        case "*":
                        case "/":
                        case "\\":
                        case "%":
                        case "^":
                            return Arithmetic(_op, l, r);
                        case "=":
                        case "==":
                            return Compare(l, r, _eval.caseSensitive) == 0;
                        case "<>":
                        case "!=":
                            return Compare(l, r, _eval.caseSensitive) != 0;
                        case "<":
                            return Compare(l, r, _eval.caseSensitive) < 0;
                        case ">":
                            return Compare(l, r, _eval.caseSensitive) > 0;
                        case "<=":
                            return Compare(l, r, _eval.caseSensitive) <= 0;
                        default:
                            return Compare(l, r, _eval.caseSensitive) >= 0;
                    }
                }
            }
        }

        /// <summary>
        /// A name: with no target it is looked up on the environment objects, otherwise on the
        /// target's value. args null means no brackets (property, field or method without
        /// arguments); a null name with args is an indexer.
        /// </summary>
        private sealed class Member : opCode
        {
            private readonly Evaluator _eval;
            private readonly opCode _target;
            private readonly string _name;
            private readonly List<opCode> _args;

            public Member(Evaluator eval, opCode target, string name, List<opCode> args)
            {
                _eval = eval;
                _target = target;
                _name = name;
                _args = args;
            }

            public override object value
            {
                get
                {
                    object[] args = new object[_args == null ? 0 : _args.Count];
                    for (int i = 0; i < args.Length; i++)
                    {
                        args[i] = _args[i].value;
                    }
                    object result;
                    if (_target == null)
                    {
                        foreach (object env in _eval._environment)
                        {
                            if (_eval.TryInvoke(env, _name, args, _args == null, out result))
                            {
                                return result;
                            }
                        }
                        throw new Exception("No function " + _name + " takes " + DescribeArgs(args));
                    }
                    object target = _target.value;
                    if (target == null)
                    {
                        throw new NullReferenceException("'" + (_name ?? "[]") + "' used on a null value");
                    }
                    if (_eval.TryInvoke(target, _name, args, _args == null, out result))
                    {
                        return result;
                    }
                    throw new Exception(target.GetType().Name + " has no " + (_name ?? "indexer") + " taking " + DescribeArgs(args));
                }
            }
        }

        //------------------------------------------
        // BINDING
        //------------------------------------------
        private static string DescribeArgs(object[] args)
        {
            if (args.Length == 0)
            {
                return "no arguments";
            }
            string[] names = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                names[i] = args[i] == null ? "null" : args[i].GetType().Name;
            }
            return "(" + string.Join(", ", names) + ")";
        }

        /// <summary>
        /// Calls the member name of target with args: a property or field when there are no
        /// brackets, else the first method whose parameters take the arguments, trying methods
        /// whose types match as given before those that need a conversion. A property or field
        /// followed by brackets is indexed, as VB writes it: CurrentRow.cell(4).value. A null name
        /// indexes target itself.
        /// </summary>
        private bool TryInvoke(object target, string name, object[] args, bool noBrackets, out object result)
        {
            result = null;
            Type t = target.GetType();
            if (name == null && args.Length == 1 && (target is Array || target is string || target is IList))
            {
                int index = Convert.ToInt32(args[0], CultureInfo.InvariantCulture);
                result = target is Array ? ((Array)target).GetValue(index) : target is string ? ((string)target)[index] : ((IList)target)[index];
                return true;
            }
            if (noBrackets && name != null)
            {
                MemberInfo member = FindValueMember(t, name);
                if (member is PropertyInfo)
                {
                    result = Unwrap(() => ((PropertyInfo)member).GetValue(target, null));
                    return true;
                }
                if (member is FieldInfo)
                {
                    result = ((FieldInfo)member).GetValue(target);
                    return true;
                }
            }
            List<MethodBase> candidates = new List<MethodBase>();
            if (name == null)
            {
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (p.GetIndexParameters().Length > 0 && p.GetGetMethod() != null)
                    {
                        candidates.Add(p.GetGetMethod());
                    }
                }
            }
            else
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name.Equals(name, NameComparison) && !m.IsSpecialName && !m.ContainsGenericParameters)
                    {
                        candidates.Add(m);
                    }
                }
            }
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (MethodBase m in candidates)
                {
                    object[] callArgs;
                    if (BindArguments(m.GetParameters(), args, pass == 1, out callArgs))
                    {
                        result = Unwrap(() => m.Invoke(m.IsStatic ? null : target, callArgs));
                        if (((MethodInfo)m).ReturnType == typeof(void))
                        {
                            result = null;
                        }
                        return true;
                    }
                }
            }
            if (name != null && !noBrackets)
            {
                object member;
                if (TryInvoke(target, name, new object[0], true, out member) && member != null)
                {
                    return TryInvoke(member, null, args, false, out result);
                }
            }
            return false;
        }

        private static object Unwrap(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                throw;
            }
        }

        private static bool BindArguments(ParameterInfo[] ps, object[] args, bool convert, out object[] callArgs)
        {
            callArgs = null;
            bool hasParams = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
            int fixedCount = hasParams ? ps.Length - 1 : ps.Length;
            if (args.Length > fixedCount && !hasParams)
            {
                return false;
            }
            object[] result = new object[ps.Length];
            for (int i = 0; i < fixedCount; i++)
            {
                if (i < args.Length)
                {
                    if (ps[i].ParameterType.IsByRef || !TryConvert(args[i], ps[i].ParameterType, convert, out result[i]))
                    {
                        return false;
                    }
                }
                else if (ps[i].IsOptional)
                {
                    result[i] = ps[i].DefaultValue is DBNull ? Type.Missing : ps[i].DefaultValue;
                }
                else
                {
                    return false;
                }
            }
            if (hasParams)
            {
                Type elementType = ps[ps.Length - 1].ParameterType.GetElementType();
                int count = Math.Max(0, args.Length - fixedCount);
                Array rest = Array.CreateInstance(elementType, count);
                for (int i = 0; i < count; i++)
                {
                    object v;
                    if (!TryConvert(args[fixedCount + i], elementType, convert, out v))
                    {
                        return false;
                    }
                    rest.SetValue(v, i);
                }
                result[ps.Length - 1] = rest;
            }
            callArgs = result;
            return true;
        }

        private static bool TryConvert(object v, Type type, bool convert, out object result)
        {
            result = v;
            if (v == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                {
                    if (!convert)
                    {
                        return false;
                    }
                    result = Activator.CreateInstance(type);
                }
                return true;
            }
            if (type == typeof(object) || type.IsInstanceOfType(v))
            {
                return true;
            }
            if (!convert)
            {
                return false;
            }
            try
            {
                Type target = Nullable.GetUnderlyingType(type) ?? type;
                if (target == typeof(string))
                {
                    result = ToText(v);
                }
                else if (target == typeof(bool))
                {
                    result = ToBool(v);
                }
                else if (target.IsEnum)
                {
                    result = v is string ? Enum.Parse(target, (string)v, true) : Enum.ToObject(target, v);
                }
                else if (target == typeof(Guid))
                {
                    result = new Guid(v.ToString());
                }
                else if (target == typeof(DateTime) && v is string)
                {
                    result = DateTime.Parse((string)v, CultureInfo.CurrentCulture);
                }
                else if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    result = Convert.ChangeType(v, target, CultureInfo.InvariantCulture);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        //------------------------------------------
        // VALUE RULES
        //------------------------------------------
        private static string ToText(object v)
        {
            if (v == null)
            {
                return "";
            }
            return Convert.ToString(v, CultureInfo.CurrentCulture);
        }

        private static bool ToBool(object v)
        {
            if (v == null)
            {
                return false;
            }
            if (v is bool)
            {
                return (bool)v;
            }
            if (IsNumber(v))
            {
                return Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0;
            }
            string s = v.ToString().Trim();
            double d;
            if (s.Length == 0 || s.Equals("false", StringComparison.OrdinalIgnoreCase) || s.Equals("no", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("yes", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d != 0;
            }
            throw new InvalidCastException("'" + s + "' is not a true/false value");
        }

        private static bool IsNumber(object v)
        {
            return v is int || v is long || v is double || v is decimal || v is short || v is byte || v is float
                || v is uint || v is ulong || v is ushort || v is sbyte;
        }

        private static bool IsIntegral(object v)
        {
            return v is int || v is long || v is short || v is byte || v is uint || v is ushort || v is sbyte;
        }

        /// <summary>Turns an operand into a number: numbers as they are, null as 0, text by its invariant number or bool form.</summary>
        private static object ToNumber(object v)
        {
            if (v == null)
            {
                return 0;
            }
            if (IsNumber(v))
            {
                return v;
            }
            if (v is bool)
            {
                return (bool)v ? 1 : 0;
            }
            string s = v.ToString().Trim();
            long l;
            decimal m;
            double d;
            if (long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
            {
                return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
            }
            if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out m))
            {
                return m;
            }
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            throw new InvalidCastException("'" + s + "' is not a number");
        }

        private static object Arithmetic(string op, object left, object right)
        {
            object l = ToNumber(left);
            object r = ToNumber(right);
            if (op == "^")
            {
                return Math.Pow(Convert.ToDouble(l, CultureInfo.InvariantCulture), Convert.ToDouble(r, CultureInfo.InvariantCulture));
            }
            if (IsIntegral(l) && IsIntegral(r))
            {
                long a = Convert.ToInt64(l, CultureInfo.InvariantCulture);
                long b = Convert.ToInt64(r, CultureInfo.InvariantCulture);
                long x;
                switch (op)
                {
                    case "+": x = checked(a + b); break;
                    case "-": x = checked(a - b); break;
                    case "*": x = checked(a * b); break;
                    case "\\": x = a / b; break;
                    case "%": x = a % b; break;
                    default:
                        if (b != 0 && a % b == 0)
                        {
                            x = a / b;
                            break;
                        }
                        return (double)a / b;
                }
                return x >= int.MinValue && x <= int.MaxValue ? (object)(int)x : x;
            }
            if (!(l is double || l is float || r is double || r is float))
            {
                decimal a = Convert.ToDecimal(l, CultureInfo.InvariantCulture);
                decimal b = Convert.ToDecimal(r, CultureInfo.InvariantCulture);
                switch (op)
                {
                    case "+": return a + b;
                    case "-": return a - b;
                    case "*": return a * b;
                    case "\\": return decimal.Truncate(a / b);
                    case "%": return a % b;
                    default: return a / b;
                }
            }
            double p = Convert.ToDouble(l, CultureInfo.InvariantCulture);
            double q = Convert.ToDouble(r, CultureInfo.InvariantCulture);
            switch (op)
            {
                case "+": return p + q;
                case "-": return p - q;
                case "*": return p * q;
                case "\\": return Math.Truncate(p / q);
                case "%": return p % q;
                default: return p / q;
            }
        }

        /// <summary>
        /// Orders two values: numbers (and text that reads as a number, against a number) by
        /// value, dates and true/false by value, anything else as text, with null as empty text.
        /// </summary>
        private static int Compare(object l, object r, bool caseSensitive)
        {
            if (l is DateTime && r is DateTime)
            {
                return ((DateTime)l).CompareTo((DateTime)r);
            }
            if (l is bool && r is bool)
            {
                return ((bool)l).CompareTo((bool)r);
            }
            if ((IsNumber(l) || l is bool) && (IsNumber(r) || r is bool) || (IsNumber(l) && IsNumeric(r)) || (IsNumeric(l) && IsNumber(r)))
            {
                object a = ToNumber(l);
                object b = ToNumber(r);
                if (a is double || b is double || a is float || b is float)
                {
                    return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
                }
                return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
            }
            return string.Compare(ToText(l), ToText(r), caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsNumeric(object v)
        {
            double d;
            return v is string && double.TryParse(((string)v).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }
    }
}
