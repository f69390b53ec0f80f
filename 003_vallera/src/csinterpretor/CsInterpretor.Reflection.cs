/*
 * Maps script operations onto .NET through reflection: reading, writing and calling members,
 * constructing objects, indexing, and adding or removing event handlers. Script objects (Scope)
 * answer first with their own fields and functions and then fall back to their .NET base object. A
 * Type target means static access, and any other object means instance access. Arguments are
 * scored against each candidate's parameters, the best fit is converted with Coerce, and the call
 * runs through Invoke so that exceptions surface as ScriptNetException at the script token. Casts
 * and the arithmetic, comparison and bitwise operators used by the expression code are also here,
 * following C# numeric promotion.
 */
using System;
using System.Reflection;

namespace csinterpretor
{
    public partial class CsInterpretor
    {
        /// <summary>
        /// Only public members are visible to scripts. Statics include inherited public statics
        /// through FlattenHierarchy.
        /// </summary>
        private const BindingFlags instanceFlags = BindingFlags.Public | BindingFlags.Instance;
        private const BindingFlags staticFlags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        private static bool HasMember(Type t, String name, bool stat)
        {
            return t.GetMember(name, stat ? staticFlags : instanceFlags).Length > 0;
        }

        /// <summary>
        /// Splits a member target into the .NET type and object to reflect on; a script object
        /// with a .NET base answers for that base.
        /// </summary>
        private void NetTarget(object target, int pos, out Type type, out object obj)
        {
            // A null target reports a NullReferenceException at the token, as .NET would.
            if (target == null) throw new ScriptNetException(new NullReferenceException(), raw[pos]);
            if (target is Type)
            {
                type = (Type)target;
                obj = null;
                return;
            }
            // A script object stands for its .NET base; one without such a base has no .NET
            // members.
            obj = target is Scope ? NetBase((Scope)target) : target;
            if (obj == null) throw Error("Unknown member of " + ((Scope)target).fullName, pos);
            type = obj.GetType();
        }

        /// <summary>
        /// Script fields are found first. For a script class (static access), an unknown name may
        /// still be a nested script class, but it never falls through to .NET. A script object that
        /// lacks the field continues to its .NET base.
        /// </summary>
        private object GetMember(object target, String name, int pos)
        {
            Scope sc = target as Scope;
            if (sc != null)
            {
                Instance inst = FindField(sc, name);
                if (inst != null) return inst.o;
                if (sc.scopeType == "class")
                {
                    Scope nested = FindClass(sc.fullName + "." + name, null);
                    if (nested != null) return nested;
                    throw Error("Unknown member " + name, pos);
                }
            }
            Type type;
            object obj;
            NetTarget(target, pos, out type, out obj);
            BindingFlags flags = obj == null ? staticFlags : instanceFlags;
            // Asking for a property with no index parameters skips indexers, so an indexer isn't
            // read as a plain property.
            PropertyInfo pi = type.GetProperty(name, flags, null, null, Type.EmptyTypes, null);
            // Getters run through Invoke, so an exception thrown inside the getter is reported at
            // the member's token. Fields are read directly.
            if (pi != null) return Invoke(delegate { return pi.GetValue(obj, null); }, pos);
            FieldInfo fi = type.GetField(name, flags);
            if (fi != null) return fi.GetValue(obj);
            // Nested types are reachable only from a type, not from an instance.
            if (obj == null)
            {
                Type nestedType = type.GetNestedType(name);
                if (nestedType != null) return nestedType;
            }
            throw Error("Unknown member " + name + " of " + type.Name, pos);
        }

        /// <summary>
        /// Declared type of a property or field. Assign uses it to turn a function name into the
        /// right delegate before storing.
        /// </summary>
        private Type MemberType(object target, String name, int pos)
        {
            Type type;
            object obj;
            NetTarget(target, pos, out type, out obj);
            BindingFlags flags = obj == null ? staticFlags : instanceFlags;
            PropertyInfo pi = type.GetProperty(name, flags, null, null, Type.EmptyTypes, null);
            if (pi != null) return pi.PropertyType;
            FieldInfo fi = type.GetField(name, flags);
            if (fi != null) return fi.FieldType;
            throw Error("Unknown member " + name + " of " + type.Name, pos);
        }

        private void SetMember(object target, String name, object v, int pos)
        {
            Type type;
            object obj;
            NetTarget(target, pos, out type, out obj);
            BindingFlags flags = obj == null ? staticFlags : instanceFlags;
            PropertyInfo pi = type.GetProperty(name, flags, null, null, Type.EmptyTypes, null);
            // Read-only properties fall through to the field check and then to the error.
            if (pi != null && pi.CanWrite)
            {
                object value = Coerce(v, pi.PropertyType);
                Invoke(delegate { pi.SetValue(obj, value, null); return null; }, pos);
                return;
            }
            FieldInfo fi = type.GetField(name, flags);
            // readonly and const fields can't be set.
            if (fi != null && !fi.IsInitOnly && !fi.IsLiteral)
            {
                fi.SetValue(obj, Coerce(v, fi.FieldType));
                return;
            }
            throw Error("Can't set " + name + " of " + type.Name, pos);
        }

        /// <summary>
        /// "x.Event += handler": true when member is an event, which is then added or removed.
        /// </summary>
        private bool AddEvent(object target, String name, object handler, bool add, int pos)
        {
            // A script field with the event's name takes precedence, so "x += 1" on that field
            // stays arithmetic.
            if (target is Scope && FindField((Scope)target, name) != null) return false;
            Type type;
            object obj;
            NetTarget(target, pos, out type, out obj);
            EventInfo ei = type.GetEvent(name, obj == null ? staticFlags : instanceFlags);
            if (ei == null) return false;
            // The handler may be a bare function name, which Coerce turns into a delegate of the
            // event's handler type.
            Delegate d = Coerce(handler, ei.EventHandlerType) as Delegate;
            if (d == null) throw Error("A " + ei.EventHandlerType.Name + " is expected", pos);
            if (add) ei.AddEventHandler(obj, d);
            else ei.RemoveEventHandler(obj, d);
            return true;
        }

        /// <summary>
        /// Script functions of a script object or class are tried first. A script class without the
        /// function is an error, while a script object falls back to the public methods of its .NET
        /// base.
        /// </summary>
        private object CallMember(object target, String name, object[] args, int pos)
        {
            Scope sc = target as Scope;
            if (sc != null)
            {
                Function f;
                Scope owner;
                if (FindFunction(sc, name, out f, out owner))
                {
                    if (!f.stat && owner.scopeType != "object") throw Error("Function " + name + " is not static", pos);
                    return CallScript(f, owner, args, raw[pos]);
                }
                if (sc.scopeType == "class") throw Error("Unknown function " + name, pos);
            }
            Type type;
            object obj;
            NetTarget(target, pos, out type, out obj);
            // Static methods are searched when the target is a Type, and instance methods
            // otherwise. The overload is then chosen by name and by how well the arguments fit.
            MethodBase[] candidates = type.GetMethods(obj == null ? staticFlags : instanceFlags);
            object[] callArgs;
            MethodBase m = ChooseOverload(candidates, name, args, out callArgs);
            if (m == null) throw Error("No method " + name + " of " + type.Name + " takes these arguments", pos);
            return Invoke(delegate { return m.Invoke(obj, callArgs); }, pos);
        }

        private object Construct(Type type, object[] args, int pos)
        {
            // Structs with no arguments are created directly, because a value type's default
            // construction is not among its reflected constructors.
            if (args.Length == 0 && type.IsValueType) return Activator.CreateInstance(type);
            object[] callArgs;
            MethodBase c = ChooseOverload(type.GetConstructors(), null, args, out callArgs);
            if (c == null) throw Error("No constructor of " + type.Name + " takes these arguments", pos);
            return Invoke(delegate { return ((ConstructorInfo)c).Invoke(callArgs); }, pos);
        }

        private object GetIndex(object target, object[] indices, int pos)
        {
            // Arrays are indexed by int positions, one per dimension; other objects by the indexer
            // property that best fits the arguments. For arrays, index conversion runs inside
            // Invoke, so a failure is reported at the '['.
            if (target == null) throw new ScriptNetException(new NullReferenceException(), raw[pos]);
            Array a = target as Array;
            if (a != null) return Invoke(delegate { return a.GetValue(ToIndices(indices)); }, pos);
            object[] callArgs;
            PropertyInfo pi = ChooseIndexer(target.GetType(), indices, out callArgs);
            if (pi == null) throw Error(target.GetType().Name + " has no indexer for these arguments", pos);
            return Invoke(delegate { return pi.GetValue(target, callArgs); }, pos);
        }

        private void SetIndex(object target, object[] indices, object v, int pos)
        {
            if (target == null) throw new ScriptNetException(new NullReferenceException(), raw[pos]);
            Array a = target as Array;
            if (a != null)
            {
                // The value is converted to the element type first, so storing 1 into a double[]
                // stores 1.0.
                object value = Coerce(v, a.GetType().GetElementType());
                Invoke(delegate { a.SetValue(value, ToIndices(indices)); return null; }, pos);
                return;
            }
            object[] callArgs;
            PropertyInfo pi = ChooseIndexer(target.GetType(), indices, out callArgs);
            if (pi == null || !pi.CanWrite) throw Error(target.GetType().Name + " has no indexer to set", pos);
            object converted = Coerce(v, pi.PropertyType);
            Invoke(delegate { pi.SetValue(target, converted, callArgs); return null; }, pos);
        }

        /// <summary>
        /// Each index is converted to int with Coerce; a long index of 3 becomes 3.
        /// </summary>
        private int[] ToIndices(object[] indices)
        {
            int[] res = new int[indices.Length];
            for (int i = 0; i < indices.Length; i++) res[i] = (int)Coerce(indices[i], typeof(int));
            return res;
        }

        /// <summary>
        /// Only properties whose index parameter count equals the argument count are scored. A
        /// later property replaces the best one only with a strictly higher score, so ties keep the
        /// earlier property.
        /// </summary>
        private PropertyInfo ChooseIndexer(Type type, object[] args, out object[] callArgs)
        {
            PropertyInfo best = null;
            int bestScore = -1;
            callArgs = null;
            foreach (PropertyInfo pi in type.GetProperties(instanceFlags))
            {
                ParameterInfo[] ps = pi.GetIndexParameters();
                if (ps.Length != args.Length) continue;
                object[] converted;
                int score = Score(ps, args, out converted);
                if (score > bestScore)
                {
                    best = pi;
                    bestScore = score;
                    callArgs = converted;
                }
            }
            return best;
        }

        /// <summary>
        /// Wraps a reflection call so that Invoke can map its exceptions.
        /// </summary>
        private delegate object Call();

        /// <summary>
        /// Runs a reflection call; what the called code throws goes on as a ScriptNetException at
        /// the call's token.
        /// </summary>
        private object Invoke(Call call, int pos)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps exceptions thrown by the called code; the inner exception is
                // what the script sees.
                throw new ScriptNetException(e.InnerException, raw[pos]);
            }
            catch (HRScriptExc)
            {
                // Script errors and already mapped .NET errors pass through unchanged rather than
                // being wrapped again.
                throw;
            }
            catch (ScriptNetException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ScriptNetException(e, raw[pos]);
            }
        }

        // ***************************** Overloads and conversions *****************************

        /// <summary>
        /// The overload whose parameters best fit the runtime types of args: exact types first,
        /// then assignable ones, then implicit numeric widening; a params array takes the rest.
        /// </summary>
        private MethodBase ChooseOverload(MethodBase[] candidates, String name, object[] args, out object[] callArgs)
        {
            // A null name accepts every candidate, which is how constructors are chosen. Open
            // generic methods are skipped because no type arguments are given. Only a strictly
            // greater score replaces the best, so among equal scores the earlier candidate wins.
            MethodBase best = null;
            int bestScore = -1;
            callArgs = null;
            foreach (MethodBase m in candidates)
            {
                if (name != null && m.Name != name) continue;
                if (m.IsGenericMethodDefinition) continue;
                object[] converted;
                int score = Score(m.GetParameters(), args, out converted);
                if (score > bestScore)
                {
                    best = m;
                    bestScore = score;
                    callArgs = converted;
                }
            }
            return best;
        }

        /// <summary>
        /// Scores ps against args in three ways, tried in order: one argument per parameter, a
        /// params array collecting the tail, and trailing optional parameters filled with their
        /// defaults. converted receives the arguments ready for the call; on -1 it may stay null.
        /// </summary>
        private int Score(ParameterInfo[] ps, object[] args, out object[] converted)
        {
            converted = null;
            int n = ps.Length;
            bool isParams = n > 0 && ps[n - 1].IsDefined(typeof(ParamArrayAttribute), false);
            object[] res = new object[n];
            int score = 0;
            if (args.Length == n)
            {
                int sum = 0;
                bool ok = true;
                for (int i = 0; i < n && ok; i++)
                {
                    int s = ArgScore(ps[i].ParameterType, args[i]);
                    if (s < 0) ok = false;
                    else
                    {
                        sum += s;
                        res[i] = Coerce(args[i], ps[i].ParameterType);
                    }
                }
                if (ok)
                {
                    converted = res;
                    // The +1 makes a direct match beat the params or optional form with the same
                    // argument scores. f(5) scores 1 + 3 * 4 = 13 against f(int) but 3 * 4 = 12
                    // against f(params int[]).
                    return 1 + sum * 4;
                }
            }
            // Needs at least the fixed parameters. The rest, possibly none, go into an array of
            // the params element type, so a call with two trailing values packs both.
            if (isParams && args.Length >= n - 1)
            {
                Type elementType = ps[n - 1].ParameterType.GetElementType();
                for (int i = 0; i < n - 1; i++)
                {
                    int s = ArgScore(ps[i].ParameterType, args[i]);
                    if (s < 0) return -1;
                    score += s;
                    res[i] = Coerce(args[i], ps[i].ParameterType);
                }
                Array rest = Array.CreateInstance(elementType, args.Length - n + 1);
                for (int i = n - 1; i < args.Length; i++)
                {
                    int s = ArgScore(elementType, args[i]);
                    if (s < 0) return -1;
                    score += s;
                    rest.SetValue(Coerce(args[i], elementType), i - n + 1);
                }
                res[n - 1] = rest;
                converted = res;
                return score * 4;
            }
            // Applies only when the first missing parameter is optional; every later missing one
            // must be optional too.
            if (args.Length < n && ps[args.Length].IsOptional)
            {
                for (int i = 0; i < n; i++)
                {
                    if (i >= args.Length)
                    {
                        if (!ps[i].IsOptional) return -1;
                        res[i] = ps[i].DefaultValue;
                        continue;
                    }
                    int s = ArgScore(ps[i].ParameterType, args[i]);
                    if (s < 0) return -1;
                    score += s;
                    res[i] = Coerce(args[i], ps[i].ParameterType);
                }
                converted = res;
                return score * 4;
            }
            return -1;
        }

        /// <summary>
        /// How well v fits a parameter of type t: 3 exact, 2 assignable, 1 by conversion, -1 not.
        /// </summary>
        private int ArgScore(Type t, object v)
        {
            // A ref or out parameter is matched by its element type.
            if (t.IsByRef) t = t.GetElementType();
            // null fits any reference type or Nullable<T>, but no plain value type.
            if (v == null) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null ? 2 : -1;
            if (v is Scope)
            {
                v = NetBase((Scope)v);
                // A script object is judged by its .NET base; without one it fits only object.
                if (v == null) return t == typeof(object) ? 1 : -1;
            }
            // A function name fits any delegate parameter with the weakest score. Coerce builds
            // the delegate.
            if (v is RHSFunctionPtr) return typeof(Delegate).IsAssignableFrom(t) ? 1 : -1;
            Type vt = v.GetType();
            if (vt == t) return 3;
            // object is the weakest assignable fit, so a more specific parameter type wins: a
            // String argument scores 2 for IComparable but 1 for object.
            if (t.IsAssignableFrom(vt)) return t == typeof(object) ? 1 : 2;
            // A numeric value may move to any type later in numericOrder: an int (rank 5) to a
            // long (7) or a double (10) scores 1. decimal and bool are not in the list, so neither
            // takes part.
            if (IsNumeric(v) && t.IsPrimitive && NumericRank(t) > NumericRank(vt) && NumericRank(vt) >= 0) return 1;
            return -1;
        }

        /// <summary>
        /// Ranks for the widening check in ArgScore. A type's index is its rank, and types not
        /// listed rank -1.
        /// </summary>
        private static readonly Type[] numericOrder = { typeof(char), typeof(byte), typeof(sbyte), typeof(short),
            typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double) };

        private static int NumericRank(Type t)
        {
            return Array.IndexOf(numericOrder, t);
        }

        /// <summary>
        /// char counts as numeric, so 'a' + 1 gives 98.
        /// </summary>
        private static bool IsNumeric(object v)
        {
            return v != null && (NumericRank(v.GetType()) >= 0 || v is decimal);
        }

        /// <summary>
        /// Converts v for a variable, parameter or member of type t: numbers between numeric types,
        /// a script object to its .NET base, a function name to a delegate; anything else as is.
        /// </summary>
        private object Coerce(object v, Type t)
        {
            // null, a missing type and void leave the value as it is. A value that already fits is
            // returned unchanged.
            if (v == null || t == null || t == typeof(void)) return v;
            if (t.IsByRef) t = t.GetElementType();
            if (t.IsInstanceOfType(v)) return v;
            if (v is Scope)
            {
                object b = NetBase((Scope)v);
                // A script object whose .NET base doesn't fit t is returned as the script object
                // itself.
                return b != null && t.IsInstanceOfType(b) ? b : v;
            }
            if (v is RHSFunctionPtr && typeof(Delegate).IsAssignableFrom(t)) return MakeDelegate(t, (RHSFunctionPtr)v, 0);
            // Numbers convert between numeric types with Convert.ChangeType, which rounds floating
            // values (2.7 to int gives 3) and throws OverflowException when out of range (300 to
            // byte). bool targets are excluded, so 1 isn't turned into true.
            if (IsNumeric(v) && (t.IsPrimitive || t == typeof(decimal)) && t != typeof(bool))
            {
                return Convert.ChangeType(v, t);
            }
            // A number for an enum type becomes the enum value with that number.
            if (t.IsEnum && IsNumeric(v)) return Enum.ToObject(t, v);
            return v;
        }

        /// <summary>
        /// Explicit conversion. Unlike Coerce, it truncates floating values toward zero, as a C#
        /// cast does, so (int)2.7 is 2 and (int)-2.7 is -2. Out-of-range results throw through
        /// Invoke at the cast's token.
        /// </summary>
        private object Cast(object v, Type t, int pos)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (v is Scope) return Coerce(v, t);
            if (IsNumeric(v) && (t.IsPrimitive || t == typeof(decimal)))
            {
                if (v is float || v is double) v = Math.Truncate(Convert.ToDouble(v));
                return Invoke(delegate { return Convert.ChangeType(v, t); }, pos);
            }
            if (t.IsEnum) return Enum.ToObject(t, v);
            // An enum converts to a primitive through its underlying value.
            if (v.GetType().IsEnum && t.IsPrimitive) return Convert.ChangeType(v, t);
            throw new ScriptNetException(new InvalidCastException("Can't cast " + v.GetType().Name + " to " + t.Name), raw[pos]);
        }

        // ***************************** Operators *****************************

        private bool AreEqual(object a, object b)
        {
            // Numbers compare by value across types, as doubles: 1 == 1.0 is true.
            if (IsNumeric(a) && IsNumeric(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
            // An enum compares with a number by its underlying value.
            if (a is Enum && IsNumeric(b)) return Convert.ToInt64(a) == Convert.ToInt64(b);
            if (a is Scope) a = ((Scope)a).baseObject != null ? NetBase((Scope)a) : a;
            if (b is Scope) b = ((Scope)b).baseObject != null ? NetBase((Scope)b) : b;
            return Object.Equals(a, b);
        }

        /// <summary>
        /// The result type of a numeric operation, as C# promotes its operands.
        /// </summary>
        private static Type Promote(object a, object b)
        {
            // Checked from the widest type down: byte + short gives int, int + uint gives long,
            // and long + float gives float.
            if (a is decimal || b is decimal) return typeof(decimal);
            if (a is double || b is double) return typeof(double);
            if (a is float || b is float) return typeof(float);
            if (a is ulong || b is ulong) return typeof(ulong);
            if (a is long || b is long || a is uint || b is uint) return typeof(long);
            return typeof(int);
        }

        /// <summary>
        /// Evaluates one binary operator on two values. Equality and string concatenation accept
        /// any operands, and bool or enum operands take the logical or flag operators. Everything
        /// else must be numeric: the arithmetic is done in double, decimal or long according to
        /// Promote's result, and the result is converted back to that type.
        /// </summary>
        private object Binary(String op, object a, object b, int pos)
        {
            if (op == "==") return AreEqual(a, b);
            if (op == "!=") return !AreEqual(a, b);
            // If either side is a String, '+' becomes concatenation. null prints as empty text,
            // and a script object prints as its .NET base.
            if (op == "+" && (a is String || b is String))
            {
                return Convert.ToString(a is Scope ? NetBase((Scope)a) : a) + Convert.ToString(b is Scope ? NetBase((Scope)b) : b);
            }
            // bool operands use non-short-circuit logic, because both sides were already
            // evaluated.
            if ((op == "|" || op == "&" || op == "^") && a is bool && b is bool)
            {
                bool x = (bool)a, y = (bool)b;
                return op == "|" ? x | y : op == "&" ? x & y : x ^ y;
            }
            // Flag combinations keep the left operand's enum type.
            if ((op == "|" || op == "&" || op == "^") && a is Enum && b is Enum)
            {
                long x = Convert.ToInt64(a), y = Convert.ToInt64(b);
                return Enum.ToObject(a.GetType(), op == "|" ? x | y : op == "&" ? x & y : x ^ y);
            }
            if (!IsNumeric(a) || !IsNumeric(b))
            {
                throw Error("Operator " + op + " can't take " + (a == null ? "null" : a.GetType().Name) +
                    " and " + (b == null ? "null" : b.GetType().Name), pos);
            }
            Type rt = Promote(a, b);
            try
            {
                // float and double are computed in double. A float result is narrowed back, so
                // 1.5f + 1 gives the float 2.5.
                if (rt == typeof(double) || rt == typeof(float))
                {
                    double x = Convert.ToDouble(a), y = Convert.ToDouble(b);
                    // Relational operators return their bool here; null means op is arithmetic.
                    object r = Compare(op, x.CompareTo(y));
                    if (r != null) return r;
                    double d;
                    switch (op)
                    {
                        case "+": d = x + y; break;
                        case "-": d = x - y; break;
                        case "*": d = x * y; break;
                        // Floating division by zero doesn't throw; 1.0 / 0 gives Infinity.
                        case "/": d = x / y; break;
                        case "%": d = x % y; break;
                        // Bitwise and shift operators are not defined on floating values.
                        default: throw Error("Operator " + op + " needs integers", pos);
                    }
                    if (rt == typeof(float)) return (float)d;
                    return d;
                }
                if (rt == typeof(decimal))
                {
                    decimal x = Convert.ToDecimal(a), y = Convert.ToDecimal(b);
                    object r = Compare(op, x.CompareTo(y));
                    if (r != null) return r;
                    if (op == "+") return x + y;
                    if (op == "-") return x - y;
                    if (op == "*") return x * y;
                    if (op == "/") return x / y;
                    if (op == "%") return x % y;
                    throw Error("Operator " + op + " needs integers", pos);
                }
                // Integer types are computed in long. An int result is truncated back unchecked,
                // so int.MaxValue + 1 wraps to int.MinValue as in C#; other result types go
                // through Convert.ChangeType.
                long lx = Convert.ToInt64(a), ly = Convert.ToInt64(b);
                object c = Compare(op, lx.CompareTo(ly));
                if (c != null) return c;
                long l;
                switch (op)
                {
                    case "+": l = lx + ly; break;
                    case "-": l = lx - ly; break;
                    case "*": l = lx * ly; break;
                    // Integer division by zero throws DivideByZeroException, which is reported
                    // below at the operator's token.
                    case "/": l = lx / ly; break;
                    case "%": l = lx % ly; break;
                    case "|": l = lx | ly; break;
                    case "&": l = lx & ly; break;
                    case "^": l = lx ^ ly; break;
                    case "<<": l = lx << (int)ly; break;
                    case ">>": l = lx >> (int)ly; break;
                    default: throw Error("Unknown operator " + op, pos);
                }
                if (rt == typeof(int)) return unchecked((int)l);
                return Convert.ChangeType(l, rt);
            }
            catch (DivideByZeroException e)
            {
                throw new ScriptNetException(e, raw[pos]);
            }
        }

        /// <summary>
        /// Maps a CompareTo result to the relational operators; any other operator gives null.
        /// </summary>
        private static object Compare(String op, int c)
        {
            switch (op)
            {
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                case ">=": return c >= 0;
            }
            return null;
        }
    }
}
