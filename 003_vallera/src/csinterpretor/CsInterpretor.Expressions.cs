/*
 * Evaluates script expressions directly from the token list while parsing them, so each parse
 * method both moves the position p forward and computes values. ParseExpr handles assignment and
 * passes everything else to ParseBinary, which climbs operator precedence over operands read
 * through ParseUnary, ParsePostfix and ParsePrimary. Operands come back as Ref objects, so the
 * same parsed operand can later be read with Get or written with Set. That is how assignment,
 * compound assignment and ++/-- reach variables, members and indexed elements. Bracket pairs come
 * from match, and names resolve against the scope chain, then script classes, then .NET types
 * through a cached lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using vallera.system;

namespace csinterpretor
{
    public partial class CsInterpretor
    {
        /// <summary>
        /// What an operand names: a variable, a member of an object or type, an indexed element,
        /// or a plain value.
        /// </summary>
        private class Ref
        {
            /// <summary>
            /// Set only for a plain value. Get returns it when inst, indices and member are all
            /// unset, and Set refuses such a Ref.
            /// </summary>
            public object value;
            /// <summary>
            /// A script variable. It takes priority over the other fields in Get and Set, and Set
            /// converts the assigned value to the variable's declared type t.
            /// </summary>
            public Instance inst;
            /// <summary>
            /// The object, Type or script Scope that member or indices apply to, already evaluated
            /// when the Ref is built.
            /// </summary>
            public object target;
            public String member;
            /// <summary>
            /// Already evaluated index arguments. When this is non-null the Ref is an element
            /// access and member is ignored.
            /// </summary>
            public object[] indices;
            /// <summary>
            /// Token index used for the error positions of later Get and Set calls.
            /// </summary>
            public int pos;
        }

        private Ref ValueRef(object v)
        {
            Ref r = new Ref();
            r.value = v;
            return r;
        }

        /// <summary>
        /// Checks inst, then indices, then member, so a Ref built for one kind of access must leave
        /// the other fields unset.
        /// </summary>
        private object Get(Ref r)
        {
            if (r.inst != null) return r.inst.o;
            if (r.indices != null) return GetIndex(r.target, r.indices, r.pos);
            if (r.member != null) return GetMember(r.target, r.member, r.pos);
            return r.value;
        }

        /// <summary>
        /// Writes through the same order as Get. A plain value Ref, such as a literal, a call
        /// result or the result of ++x, can't be assigned, so "f() = 1" fails here at the Ref's
        /// position.
        /// </summary>
        private void Set(Ref r, object v)
        {
            if (r.inst != null) r.inst.o = Coerce(v, r.inst.t);
            else if (r.indices != null) SetIndex(r.target, r.indices, v, r.pos);
            else if (r.member != null) SetMember(r.target, r.member, v, r.pos);
            else throw Error("Can't assign to this", r.pos);
        }

        /// <summary>
        /// Compound operators are applied in Assign by dropping the trailing '='.
        /// </summary>
        private static bool IsAssignOp(String t)
        {
            return t == "=" || t == "+=" || t == "-=" || t == "*=" || t == "/=" || t == "%=" ||
                t == "&=" || t == "|=" || t == "^=" || t == "<<=" || t == ">>=";
        }

        /// <summary>
        /// Larger numbers bind tighter. -1 marks a token that isn't a binary operator and ends the
        /// expression in ParseBinary. For example, in "a + b * c" the '*' (10) outranks the '+'
        /// (9), so b * c is computed first.
        /// </summary>
        private static int Precedence(String t)
        {
            switch (t)
            {
                case "||": return 1;
                case "&&": return 2;
                case "|": return 3;
                case "^": return 4;
                case "&": return 5;
                case "==": case "!=": return 6;
                case "<": case ">": case "<=": case ">=": return 7;
                case "<<": case ">>": return 8;
                case "+": case "-": return 9;
                case "*": case "/": case "%": return 10;
            }
            return -1;
        }

        /// <summary>
        /// A '{' token that isn't a literal starts a braced array list whose element type comes
        /// from an array t, or is object otherwise. Through the recursion, nested lists work: for
        /// int[][] the outer list holds int[] items whose own lists hold int.
        /// </summary>
        private object EvalInitialiser(ref int p, Scope s, Type t)
        {
            if (T(p) == "{" && !IsLiteral(p)) return ArrayInitialiser(ref p, s, t.IsArray ? t.GetElementType() : typeof(object));
            return ParseExpr(ref p, s);
        }

        /// <summary>
        /// Collects items up to the matching '}' and only then creates the array, because the
        /// length is known only after every item is read. A trailing comma is accepted: in "{1,
        /// 2,}" the comma after 2 moves p onto the '}' and the loop stops. Each item is converted
        /// to elementType, so {1, 2} for a double array stores 1.0 and 2.0.
        /// </summary>
        private object ArrayInitialiser(ref int p, Scope s, Type elementType)
        {
            int end = match[p];
            List<object> items = new List<object>();
            p++;
            while (p < end)
            {
                items.Add(EvalInitialiser(ref p, s, elementType));
                if (T(p) == ",") p++;
                else if (p != end) throw Error("',' expected", p);
            }
            // Leaves p just past the closing brace.
            p = end + 1;
            Array a = Array.CreateInstance(elementType, items.Count);
            for (int i = 0; i < items.Count; i++) a.SetValue(Coerce(items[i], elementType), i);
            return a;
        }

        /// <summary>
        /// Evaluates the expression (assignments included) at p and leaves p after it.
        /// </summary>
        private object ParseExpr(ref int p, Scope s)
        {
            // The left side is parsed only down to a unary operand, because only such an operand
            // can be an assignment target. Its Ref stays unread until the operator is known.
            Ref left = ParseUnary(ref p, s);
            // The text of a literal token is never taken as an operator, even if it reads like
            // one.
            String op = IsLiteral(p) ? "" : T(p);
            if (IsAssignOp(op))
            {
                int opPos = p;
                p++;
                // Recursing for the right side makes assignment right-associative: "a = b = 2"
                // sets b first, and a then gets b's value.
                object rhs = ParseExpr(ref p, s);
                return Assign(left, op, rhs, opPos);
            }
            // Not an assignment: the operand is read now and becomes the left value of a binary
            // chain at the lowest precedence.
            return ParseBinary(Get(left), 0, ref p, s);
        }

        /// <summary>
        /// Returns the value read back from the target after storing it, so the result shows any
        /// conversion Set made. For example, assigning 2.0 to an int variable gives 2.
        /// </summary>
        private object Assign(Ref left, String op, object rhs, int opPos)
        {
            if (op == "=")
            {
                // A bare function name assigned to a .NET member is first made into a delegate of
                // that member's declared type.
                if (rhs is RHSFunctionPtr && left.member != null)
                {
                    rhs = Coerce(rhs, MemberType(left.target, left.member, opPos));
                }
                Set(left, rhs);
                return Get(left);
            }
            // '+=' and '-=' on a plain member first try the member as a .NET event. Only when it
            // isn't an event does the arithmetic form below apply. An event subscription gives
            // null as the expression's value.
            if ((op == "+=" || op == "-=") && left.member != null && left.inst == null && left.indices == null)
            {
                if (AddEvent(left.target, left.member, rhs, op == "+=", opPos)) return null;
            }
            // '<<=' becomes '<<', and so on. The target is read after the right side has been
            // evaluated; the combined value is then stored and read back.
            object v = Binary(op.Substring(0, op.Length - 1), Get(left), rhs, opPos);
            Set(left, v);
            return Get(left);
        }

        /// <summary>
        /// Precedence climbing: left holds the value so far, and the loop takes every operator
        /// whose precedence is at least minPrec. Operators of equal precedence are taken by the
        /// same loop, which makes them left-associative. A tighter operator after the right operand
        /// goes to a recursive call. For example, "1 - 2 * 3 - 4" reads 1 and '-' then 2, sees '*'
        /// (10 &gt; 9), recurses to get 6, gives -5, and then applies '- 4' to give -9.
        /// </summary>
        private object ParseBinary(object left, int minPrec, ref int p, Scope s)
        {
            while (true)
            {
                String op = IsLiteral(p) ? "" : T(p);
                int prec = Precedence(op);
                if (prec < 0 || prec < minPrec) return left;
                int opPos = p;
                p++;
                // When the left side alone decides the result (false && x, or true || x),
                // SkipOperand steps over the right operand's tokens without evaluating them. Calls
                // and assignments in that operand never run.
                if (op == "&&" || op == "||")
                {
                    bool l = ToBool(left, opPos);
                    if (op == "&&" ? !l : l)
                    {
                        p = SkipOperand(p, prec);
                        left = l;
                        continue;
                    }
                }
                object right = Get(ParseUnary(ref p, s));
                // Operators tighter than the current one bind to the right operand first. The
                // recursive call starts at that operator's precedence and returns at the first
                // operator that isn't above it.
                while (Precedence(IsLiteral(p) ? "" : T(p)) > prec)
                {
                    right = ParseBinary(right, Precedence(T(p)), ref p, s);
                }
                // Both sides of && and || must be bool. Once the left side hasn't decided the
                // result, the result is the right side.
                if (op == "&&" || op == "||") left = ToBool(right, opPos);
                else left = Binary(op, left, right, opPos);
            }
        }

        /// <summary>
        /// There is no truthiness: a number or null operand is an error at the operator's token.
        /// </summary>
        private bool ToBool(object v, int p)
        {
            if (!(v is bool)) throw Error("A bool is expected", p);
            return (bool)v;
        }

        /// <summary>
        /// Prefix operators recurse into ParseUnary, so they nest right to left and bind tighter
        /// than any binary operator. Their results come back as plain values and can't be assigned
        /// to.
        /// </summary>
        private Ref ParseUnary(ref int p, Scope s)
        {
            String t = IsLiteral(p) ? "" : T(p);
            int opPos = p;
            if (t == "!" || t == "-" || t == "+" || t == "~")
            {
                p++;
                object v = Get(ParseUnary(ref p, s));
                if (t == "!") return ValueRef(!ToBool(v, opPos));
                // Negation is computed as 0 - v through Binary, which promotes like C#: negating a
                // byte gives an int.
                if (t == "-") return ValueRef(Binary("-", 0, v, opPos));
                if (t == "+") return ValueRef(v);
                // Bitwise complement is v XOR -1 converted to v's type. For the int 5 that is 5 ^
                // -1 = -6.
                return ValueRef(Binary("^", v, Coerce(-1, v.GetType()), opPos));
            }
            // Prefix ++ and -- add or subtract 1 through Binary and store through the operand's
            // Ref, which converts back to a variable's type. They give the new value.
            if (t == "++" || t == "--")
            {
                p++;
                Ref r = ParseUnary(ref p, s);
                Set(r, Binary(t.Substring(1), Get(r), 1, opPos));
                return ValueRef(Get(r));
            }
            // A cast binds only to the unary operand that follows it: "(int)a + b" casts a alone.
            if (t == "(" && IsCast(p, s))
            {
                int q = p + 1;
                Type type = ParseType(ref q);
                // After the type has been parsed from inside the parentheses, p jumps past the
                // ')'.
                p = match[p] + 1;
                object v = Get(ParseUnary(ref p, s));
                return ValueRef(Cast(v, type, opPos));
            }
            return ParsePostfix(ref p, s);
        }

        /// <summary>
        /// "(Type)" followed by an operand is a cast; anything else in parentheses is an expression.
        /// </summary>
        private bool IsCast(int p, Scope s)
        {
            // A literal or a variable name right after '(' always means an expression, even when a
            // type of that name exists.
            if (IsLiteral(p + 1) || IsVariable(T(p + 1), s)) return false;
            int q = p + 1;
            // The type must fill the parentheses exactly, so an unknown name or extra tokens mean
            // no cast.
            if (ParseType(ref q) == null || q != match[p]) return false;
            String next = T(q + 1);
            // The token after ')' must begin an operand. '-' and '+' are not in this list, so "(a)
            // - b" is read as a subtraction rather than as a cast of -b.
            if (IsLiteral(q + 1) || next == "(" || next == "new" || next == "!" || next == "~") return true;
            return next.Length > 0 && (Char.IsLetterOrDigit(next[0]) || next[0] == '_');
        }

        /// <summary>
        /// Applies indexing, member access and postfix ++/-- from left to right after a primary.
        /// Each step replaces r, until a token appears that isn't a postfix operator.
        /// </summary>
        private Ref ParsePostfix(ref int p, Scope s)
        {
            Ref r = ParsePrimary(ref p, s);
            while (true)
            {
                String t = IsLiteral(p) ? "" : T(p);
                if (t == "[")
                {
                    // The indexed object is evaluated now. It goes into a Ref together with the
                    // indices, so the element can still be either read or assigned later.
                    object target = Get(r);
                    int open = p;
                    object[] indices = ParseArgs(ref p, s);
                    r = new Ref();
                    r.target = target;
                    r.indices = indices;
                    r.pos = open;
                }
                else if (t.Length > 1 && t[0] == '.')
                {
                    // Member tokens start with '.' and may hold several dotted names, for example
                    // after "a[0]" or "f()". The names are applied in turn.
                    int memberPos = p;
                    p++;
                    r = MemberChain(Get(r), t.Substring(1).Split('.'), 0, memberPos, ref p, s);
                }
                else if (t == "++" || t == "--")
                {
                    // Postfix ++ and -- store the changed value but give the old one: with x = 5,
                    // "x++" gives 5 and leaves x at 6.
                    object old = Get(r);
                    Set(r, Binary(t.Substring(1), old, 1, p));
                    p++;
                    r = ValueRef(old);
                }
                else
                {
                    return r;
                }
            }
        }

        /// <summary>
        /// Parses "(a, b)" or "[a, b]" at p; leaves p after the closing bracket.
        /// </summary>
        private object[] ParseArgs(ref int p, Scope s)
        {
            // Arguments run up to match[p], so the same code reads call arguments and index lists.
            // A trailing comma is accepted, as in array lists.
            int end = match[p];
            List<object> args = new List<object>();
            p++;
            while (p < end)
            {
                // 'ref' and 'out' are dropped; the argument is evaluated like any other expression
                // and its value is passed.
                if (T(p) == "ref" || T(p) == "out") p++;
                args.Add(ParseExpr(ref p, s));
                if (T(p) == ",") p++;
                else if (p != end) throw Error("',' or '" + T(end) + "' expected", p);
            }
            p = end + 1;
            return args.ToArray();
        }

        /// <summary>
        /// Tries a literal, a parenthesised expression, new, a number, a bool and null before
        /// names. A name token may be dotted, and its first part is resolved in a fixed order: a
        /// script function call, this/base, a variable, a member of this object's .NET base, a
        /// function used as a value, then a script class or .NET type. The first match wins, so a
        /// variable hides a type of the same name.
        /// </summary>
        private Ref ParsePrimary(ref int p, Scope s)
        {
            int start = p;
            if (p >= tokens.Count) throw Error("Unexpected end of script", p);
            if (IsLiteral(p))
            {
                p++;
                // Literal tokens keep their ready value in literals, indexed by token position.
                return ValueRef(literals[start]);
            }
            String t = T(p);
            if (t == "(")
            {
                p++;
                object v = ParseExpr(ref p, s);
                // The parentheses must hold exactly one expression; anything left before the
                // matching ')' is an error.
                if (p != match[start]) throw Error("')' expected", p);
                p++;
                return ValueRef(v);
            }
            if (t == "new")
            {
                p++;
                return ValueRef(ParseNew(ref p, s));
            }
            // Numbers start with a digit, or with '.' followed by a digit, as in ".5".
            if (Char.IsDigit(t[0]) || (t[0] == '.' && t.Length > 1 && Char.IsDigit(t[1])))
            {
                p++;
                return ValueRef(ParseNumber(t, start));
            }
            if (t == "true" || t == "false")
            {
                p++;
                return ValueRef(t == "true");
            }
            if (t == "null")
            {
                p++;
                return ValueRef(null);
            }
            if (!IsName(p)) throw Error("Unexpected '" + t + "'", p);
            p++;

            String[] parts = t.Split('.');
            String first = parts[0];

            // A script function called by its bare name.
            if (parts.Length == 1 && T(p) == "(" && !IsLiteral(p))
            {
                Function f;
                Scope owner;
                if (FindFunction(s, first, out f, out owner))
                {
                    object[] args = ParseArgs(ref p, s);
                    // An instance function found through a scope that isn't an object instance is
                    // being called without an object, and that is refused.
                    if (!f.stat && owner.scopeType != "object") throw Error("Function " + first + " is not static", start);
                    return ValueRef(CallScript(f, owner, args, raw[start]));
                }
            }

            if (first == "this" || first == "base")
            {
                Scope obj = ThisObject(s);
                if (obj == null) throw Error("'" + first + "' in a static function", start);
                // base gives the current object's baseObject, which may be another script object
                // or a .NET object.
                object self = first == "base" ? obj.baseObject : obj;
                if (parts.Length == 1) return ValueRef(self);
                return MemberChain(self, parts, 1, start, ref p, s);
            }

            Instance inst = FindVariable(s, first);
            if (inst != null)
            {
                if (parts.Length == 1)
                {
                    // A lone variable name comes back as an assignable variable Ref. With more
                    // parts, the variable's value starts a member chain.
                    Ref r = new Ref();
                    r.inst = inst;
                    r.pos = start;
                    return r;
                }
                return MemberChain(inst.o, parts, 1, start, ref p, s);
            }

            // A member of the .NET base object of this script object, used without "this.".
            Scope self2 = ThisObject(s);
            object baseObject = self2 == null ? null : NetBase(self2);
            // Only members of the .NET base type are found here, so a script object without a .NET
            // base skips this step.
            if (baseObject != null && HasMember(baseObject.GetType(), first, false))
            {
                return MemberChain(baseObject, parts, 0, start, ref p, s);
            }

            // A bare function name used as a value.
            Function fn;
            Scope fnOwner;
            if (parts.Length == 1 && FindFunction(s, first, out fn, out fnOwner))
            {
                // Gives a function pointer rather than calling the function, for uses such as
                // "handler = OnClick" or "new EventHandler(OnClick)".
                return ValueRef(FunctionPtr(first, s));
            }

            // The shortest prefix that names a script class or a .NET type.
            for (int n = 1; n <= parts.Length; n++)
            {
                // For "System.Math.Max", when "System" names no class or type, n = 2 tries
                // "System.Math", and the remaining "Max" is then applied to that type. A script
                // class is tried before a .NET type of the same name.
                String name = String.Join(".", parts, 0, n);
                Scope cls = FindClass(name, s);
                object owner = cls;
                if (cls == null) owner = ResolveType(name);
                if (owner != null)
                {
                    if (n == parts.Length) return ValueRef(owner);
                    return MemberChain(owner, parts, n, start, ref p, s);
                }
            }
            // A single unknown name followed by '(' gets the more specific error.
            if (parts.Length == 1 && T(p) == "(") throw Error("Unknown function " + first, start);
            throw Error("Unknown name " + t, start);
        }

        /// <summary>
        /// Applies the members parts[from..] to cur; the last one is called when "(" follows.
        /// </summary>
        private Ref MemberChain(object cur, String[] parts, int from, int pos, ref int p, Scope s)
        {
            // Middle parts are read at once. Only the last part is left as an assignable Ref or,
            // when '(' follows, called with the parsed arguments.
            for (int i = from; i < parts.Length; i++)
            {
                bool last = i == parts.Length - 1;
                if (last && T(p) == "(" && !IsLiteral(p))
                {
                    object[] args = ParseArgs(ref p, s);
                    return ValueRef(CallMember(cur, parts[i], args, pos));
                }
                if (last)
                {
                    return MemberRef(cur, parts[i], pos);
                }
                cur = GetMember(cur, parts[i], pos);
            }
            return ValueRef(cur);
        }

        /// <summary>
        /// A script field of a script object or class becomes a variable Ref, so writes convert to
        /// the field's declared type. Any other member is resolved by reflection when the Ref is
        /// read or written.
        /// </summary>
        private Ref MemberRef(object target, String member, int pos)
        {
            Scope sc = target as Scope;
            if (sc != null)
            {
                Instance inst = FindField(sc, member);
                if (inst != null)
                {
                    Ref ir = new Ref();
                    ir.inst = inst;
                    ir.pos = pos;
                    return ir;
                }
            }
            Ref r = new Ref();
            r.target = target;
            r.member = member;
            r.pos = pos;
            return r;
        }

        /// <summary>
        /// A script class name followed directly by '(' creates a script object. Otherwise the name
        /// is parsed as a .NET type, where a script class stands for object, so an array of a
        /// script class is an object array.
        /// </summary>
        private object ParseNew(ref int p, Scope s)
        {
            int typePos = p;
            Scope cls = FindClass(T(p), s);
            if (cls != null && T(p + 1) == "(")
            {
                p++;
                object[] cargs = ParseArgs(ref p, s);
                return CreateObject(cls, cargs, typePos);
            }
            // Array ranks are not read here, because a "[3]" after the type holds sizes rather
            // than a rank.
            Type type = ParseType(ref p, false);
            if (type == null) throw Error("Unknown type " + T(typePos), typePos);
            if (T(p) == "[")
            {
                // Empty brackets or commas mean the sizes come from an initialiser: "new int[] {1,
                // 2}" skips the brackets and builds an int array of length 2.
                if (T(p + 1) == "]" || T(p + 1) == ",")
                {
                    while (T(p) == "[") p = match[p] + 1;
                    Expect(p, "{");
                    return ArrayInitialiser(ref p, s, type);
                }
                // The sizes become the lengths of one array, so "new int[2, 3]" creates a
                // two-dimensional 2 by 3 array.
                object[] sizes = ParseArgs(ref p, s);
                int[] lengths = new int[sizes.Length];
                for (int i = 0; i < sizes.Length; i++) lengths[i] = (int)Coerce(sizes[i], typeof(int));
                Type elementType = type;
                while (T(p) == "[")
                {
                    // Each further bracket group wraps the element type with a rank equal to the
                    // token distance between its brackets; "[,]" spans two tokens and gives rank
                    // 2.
                    elementType = elementType.MakeArrayType(match[p] - p);
                    p = match[p] + 1;
                }
                return Array.CreateInstance(elementType, lengths);
            }
            Expect(p, "(");
            int argsPos = p;
            object[] args = ParseArgs(ref p, s);
            // Delegate construction takes exactly one bare function name, as in "new
            // EventHandler(OnClick)".
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                if (args.Length != 1 || !(args[0] is RHSFunctionPtr)) throw Error("A function name is expected", argsPos);
                return MakeDelegate(type, (RHSFunctionPtr)args[0], typePos);
            }
            return Construct(type, args, typePos);
        }

        /// <summary>
        /// Lower-cases the token so that suffixes match in either case. Hex is checked first, so a
        /// trailing 'f' or 'd' in "0x1f" stays a hex digit. "1.5f" gives a float, "2m" a decimal,
        /// "5L" or "5UL" a long, and "1e3" the double 1000. Plain integers are int when they fit,
        /// so "3000000000" becomes a long.
        /// </summary>
        private object ParseNumber(String t, int p)
        {
            try
            {
                String n = t.ToLowerInvariant();
                // Convert.ToInt32 with base 16 reads eight digits as a two's complement pattern,
                // so "0xFFFFFFFF" gives -1.
                if (n.StartsWith("0x")) return Convert.ToInt32(n.Substring(2), 16);
                if (n.EndsWith("f")) return Single.Parse(n.TrimEnd('f'), CultureInfo.InvariantCulture);
                if (n.EndsWith("d")) return Double.Parse(n.TrimEnd('d'), CultureInfo.InvariantCulture);
                if (n.EndsWith("m")) return Decimal.Parse(n.TrimEnd('m'), CultureInfo.InvariantCulture);
                if (n.EndsWith("l")) return Int64.Parse(n.TrimEnd('l', 'u'), CultureInfo.InvariantCulture);
                if (n.IndexOf('.') >= 0 || n.IndexOf('e') >= 0) return Double.Parse(n, CultureInfo.InvariantCulture);
                long l = Int64.Parse(n, CultureInfo.InvariantCulture);
                if (l >= Int32.MinValue && l <= Int32.MaxValue) return (int)l;
                return l;
            }
            catch (FormatException)
            {
                // Only malformed text is turned into a script error here.
                throw Error("Bad number " + t, p);
            }
        }

        // ***************************** Names and types *****************************

        private static readonly String[] keywords = { "if", "else", "for", "while", "do", "switch", "case",
            "default", "break", "continue", "return", "new", "try", "catch", "finally", "throw", "class",
            "namespace", "using", "true", "false", "null" };

        /// <summary>
        /// A name starts with a letter or '_' and isn't a reserved word. "this" and "base" are not
        /// in the list, so they pass as names and are handled in ParsePrimary.
        /// </summary>
        private bool IsName(int p)
        {
            if (IsLiteral(p) || p >= tokens.Count) return false;
            String t = T(p);
            return (Char.IsLetter(t[0]) || t[0] == '_') && Array.IndexOf(keywords, t) < 0;
        }

        /// <summary>
        /// Only the first part of a dotted name counts, so "x.Length" counts as a variable when x
        /// is one.
        /// </summary>
        private bool IsVariable(String name, Scope s)
        {
            return FindVariable(s, name.Split('.')[0]) != null;
        }

        /// <summary>
        /// Walks outward through parentScope. The innermost scope that has the name wins, so a
        /// local hides an outer variable of the same name.
        /// </summary>
        private Instance FindVariable(Scope s, String name)
        {
            for (; s != null; s = s.parentScope)
            {
                Instance inst = FindField(s, name);
                if (inst != null) return inst;
            }
            return null;
        }

        /// <summary>
        /// A variable of this scope itself, or of its script base class.
        /// </summary>
        private Instance FindField(Scope s, String name)
        {
            Instance inst;
            if (s.instances.TryGetValue(name, out inst)) return inst;
            // An object scope looks in its script base object, and any other scope in its base
            // scope. The recursion stops where the base isn't a script Scope.
            Scope baseScope = s.scopeType == "object" ? s.baseObject as Scope : s.baseScope;
            return baseScope == null ? null : FindField(baseScope, name);
        }

        /// <summary>
        /// Finds the script object the code runs in. Reaching a class scope first means static
        /// code, which has no this.
        /// </summary>
        private Scope ThisObject(Scope s)
        {
            for (; s != null; s = s.parentScope)
            {
                if (s.scopeType == "object") return s;
                if (s.scopeType == "class") return null;
            }
            return null;
        }

        /// <summary>
        /// The .NET object a script object derives from, through script base classes.
        /// </summary>
        private static object NetBase(Scope obj)
        {
            object b = obj.baseObject;
            while (b is Scope) b = ((Scope)b).baseObject;
            return b;
        }

        /// <summary>
        /// Maps names to resolved types, including null for names that aren't types, so failed
        /// lookups are not repeated. The dictionary itself is the lock.
        /// </summary>
        private Dictionary<String, Type> typeCache = new Dictionary<String, Type>();

        private Type ResolveType(String name)
        {
            Type t;
            lock (typeCache)
            {
                // The lookup runs outside the lock, so two threads may resolve the same name; the
                // later store just overwrites the entry.
                if (typeCache.TryGetValue(name, out t)) return t;
            }
            if (name == "void") t = typeof(void);
            else
            {
                try
                {
                    // Any exception from the lookup counts as no such type.
                    t = HRTools.GetType(name);
                }
                catch (Exception)
                {
                    t = null;
                }
            }
            lock (typeCache)
            {
                typeCache[name] = t;
            }
            return t;
        }

        private Type ParseType(ref int p)
        {
            return ParseType(ref p, true);
        }

        /// <summary>
        /// Parses a type name at p: dotted name, generic arguments, and (with arrays) "[]" ranks. A
        /// script class is typeof(object). Returns null, p unchanged, when p names no type.
        /// </summary>
        private Type ParseType(ref int p, bool arrays)
        {
            if (!IsName(p)) return null;
            int q = p + 1;
            Type t;
            // Generic form: for "Name<A, B>" the arguments are parsed recursively, then "Name`2"
            // is resolved and closed over them.
            if (T(q) == "<" && !IsLiteral(q))
            {
                List<Type> args = new List<Type>();
                q++;
                while (true)
                {
                    Type a = ParseType(ref q, true);
                    // Any argument that isn't a type makes the whole thing no type, so a
                    // comparison such as "a < b" isn't taken as generic.
                    if (a == null) return null;
                    args.Add(a);
                    if (T(q) != ",") break;
                    q++;
                }
                if (T(q) != ">") return null;
                q++;
                Type generic = ResolveType(T(p) + "`" + args.Count);
                if (generic == null) return null;
                t = generic.MakeGenericType(args.ToArray());
            }
            else
            {
                // Script classes are looked up before .NET types, so a script class hides a .NET
                // type of the same name.
                t = FindClass(T(p), null) != null ? typeof(object) : ResolveType(T(p));
                if (t == null) return null;
            }
            // Only empty or comma-only brackets are ranks, so "a[3]" is left for indexing. Rank 1
            // uses MakeArrayType() to get a vector type such as int[], while "[,]" gives
            // MakeArrayType(2).
            while (arrays && T(q) == "[" && (T(q + 1) == "]" || T(q + 1) == ","))
            {
                int rank = match[q] - q;
                t = rank == 1 ? t.MakeArrayType() : t.MakeArrayType(rank);
                q = match[q] + 1;
            }
            // p moves only on success; every failure above returns before this point, leaving p
            // where it was.
            p = q;
            return t;
        }
    }
}
