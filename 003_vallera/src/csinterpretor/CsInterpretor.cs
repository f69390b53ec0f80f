/*
 * Interprets a C# script through its token stream. Run tokenises the text, Prepare builds the
 * filtered token list with its literal values and bracket pairs, Declare walks namespaces and
 * classes to record functions, fields and initialiser positions, ResolveBases links base classes,
 * static initialisers run, and the first class holding a static Main is executed. The lists
 * tokens, raw and literals and the array match share one index, while errors carry raw Tokeniser
 * indexes so they can be located in the text. Script functions run through FindFunction and
 * CallScript, which give each call its own scope, and CreateObject builds objects with InitFields.
 */
using System;
using System.Collections.Generic;
using vallera.system;

namespace csinterpretor
{
    /// <summary>
    /// Runs a C# script by walking the Tokeniser's tokens: it declares every namespace, class, field
    /// and function, then runs the static Main. .NET is reached through reflection, with types from
    /// HRTools.GetType; nothing is compiled.
    /// </summary>
    public partial class CsInterpretor
    {
        public Tokeniser tokeniser;
        /// <summary>
        /// The scope ExecuteFunction searches when no target is given; Run sets it to Main's class.
        /// </summary>
        public Scope currentScope;
        /// <summary>
        /// Character offset and length of the failing token after Run returns false; -1 when there
        /// is none to select.
        /// </summary>
        public int errorTokenPos = -1, errorTokenLength = -1;

        /// <summary>
        /// The tab-free text; Prepare reads char literals from it by character offset.
        /// </summary>
        private String script;

        // The tokens the interpreter walks: blanks and comments left out, a string or char literal
        // as one entry. raw holds each entry's index in the Tokeniser's list, match the index of
        // the bracket that closes (or opens) an entry.
        private List<String> tokens = new List<String>();
        private List<int> raw = new List<int>();
        /// <summary>
        /// One entry per token: the decoded string or char, or noLiteral for an ordinary token.
        /// </summary>
        private List<object> literals = new List<object>();
        /// <summary>
        /// Filled both ways: for `f ( a [ 1 ] )` as entries 0 to 6, match[1] is 6, match[6] is 1
        /// and match[3] is 5.
        /// </summary>
        private int[] match;

        /// <summary>
        /// Compared by reference, so no literal value can be taken for it.
        /// </summary>
        private static readonly object noLiteral = new object();

        private Scope globalScope = new Scope("global");
        /// <summary>
        /// Holds each class under its full and its short name; a later class with the same short
        /// name takes over that key.
        /// </summary>
        private Dictionary<String, Scope> classes = new Dictionary<String, Scope>();
        /// <summary>
        /// Declaration order, each class before the classes nested in it; Run looks for Main in
        /// this order.
        /// </summary>
        private List<Scope> classOrder = new List<Scope>();
        /// <summary>
        /// Per class, each instance field with an initialiser and the token index where its
        /// expression starts, evaluated again for every new object.
        /// </summary>
        private Dictionary<Scope, List<KeyValuePair<String, int>>> instanceInits = new Dictionary<Scope, List<KeyValuePair<String, int>>>();
        /// <summary>
        /// Static fields with initialisers in declaration order, evaluated once by Run.
        /// </summary>
        private List<KeyValuePair<Scope, KeyValuePair<String, int>>> staticInits = new List<KeyValuePair<Scope, KeyValuePair<String, int>>>();

        public CsInterpretor(String scriptText)
        {
            // Tabs are not separators for the Tokeniser; a space keeps every offset in place.
            script = scriptText.Replace('\t', ' ');
            tokeniser = new Tokeniser(script);
        }

        /// <summary>
        /// Tokenises, declares and runs Main. Returns false on a script error, reported as the
        /// event handlers do: errorTokenPos/Length hold the token, or -1 when the user cancels.
        /// </summary>
        public bool Run()
        {
            errorTokenPos = -1;
            errorTokenLength = -1;
            try
            {
                // A failed tokenise is reported on the last raw token.
                if (!tokeniser.Tokenise(false))
                {
                    throw new HRScriptExc("Unclosed string or comment", tokeniser.GetNbTokens() - 1);
                }
                // Declare needs match, ResolveBases needs every class declared so a base may
                // appear after its derived class, and static initialisers run after both in source
                // order, so one can read a field declared before it while later fields still hold
                // defaults.
                Prepare();
                Declare(0, tokens.Count, globalScope, "");
                ResolveBases();
                foreach (KeyValuePair<Scope, KeyValuePair<String, int>> init in staticInits)
                {
                    int p = init.Value.Value;
                    Instance inst = init.Key.instances[init.Value.Key];
                    inst.o = Coerce(EvalInitialiser(ref p, init.Key, inst.t), inst.t);
                }
                foreach (Scope cls in classOrder)
                {
                    Function main;
                    if (cls.functions.TryGetValue("Main", out main) && main.stat)
                    {
                        currentScope = cls;
                        // reportNetErrors turns a .NET exception that Main does not catch into an
                        // HRScriptExc, reported below.
                        ExecuteFunction("Main", cls, new Type[0], new object[0], raw[main.start], true);
                        return true;
                    }
                }
                throw new HRScriptExc("No static Main function", 0);
            }
            catch (HRScriptExc e)
            {
                ReportError(e);
                return false;
            }
        }

        /// <summary>
        /// Runs the script function name found from target (a class or object scope), or from
        /// currentScope when target is null. Null argTypes and args mean no arguments. With
        /// reportNetErrors, a .NET exception the script does not catch becomes a script error at
        /// its call.
        /// </summary>
        public object ExecuteFunction(string name, Scope target, Type[] argTypes, object[] args, int tokenPos, bool reportNetErrors)
        {
            // FindFunction searches from here through enclosing scopes and base classes; owner is
            // the scope that holds the function.
            Scope from = target != null ? target : currentScope;
            Function f;
            Scope owner;
            if (!FindFunction(from, name, out f, out owner))
            {
                throw new HRScriptExc("Unknown function " + name, tokenPos);
            }
            try
            {
                return CallScript(f, owner, args == null ? new object[0] : args, tokenPos);
            }
            catch (ScriptNetException e)
            {
                if (!reportNetErrors) throw;
                // e.tokenPos is already a raw Tokeniser index, so the error points at the
                // statement that failed.
                throw new HRScriptExc(e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.tokenPos);
            }
        }

        private void ReportError(HRScriptExc e)
        {
            // An index outside the Tokeniser's tokens shows nothing and leaves the selection at
            // -1.
            if (e.tp < 0 || e.tp >= tokeniser.GetNbTokens()) return;
            tokeniser.GetTokenPos(e.tp, ref errorTokenPos, ref errorTokenLength);
            // GetCharPos's result is split at ';' into line and column.
            String[] lineColumn = tokeniser.GetCharPos(e.tp).Split(';');
            // Choosing cancel clears the selection again.
            if (!HRLogger.GUIQuestion("Compile error at line=" + lineColumn[0] + " column=" + lineColumn[1] +
                " (selected in editor after exit, or click cancel to avoid selection on exit).",
                "Compile time error"))
            {
                errorTokenPos = -1;
                errorTokenLength = -1;
            }
        }

        private HRScriptExc Error(String message, int p)
        {
            // p indexes tokens; past the end, as when T returned "" at the script's end, it is
            // clamped to the last entry, and an empty list gives raw index 0.
            if (p >= raw.Count) p = raw.Count - 1;
            return new HRScriptExc(message, p < 0 ? 0 : raw[p]);
        }

        private String T(int p)
        {
            // Past the end it returns "", so lookahead like T(p + 1) never throws and simply
            // matches nothing.
            return p < tokens.Count ? tokens[p] : "";
        }

        private bool IsLiteral(int p)
        {
            return p < literals.Count && literals[p] != noLiteral;
        }

        private void Expect(int p, String t)
        {
            // A literal never counts as the expected punctuation or keyword.
            if (T(p) != t || IsLiteral(p)) throw Error("'" + t + "' expected", p);
        }

        /// <summary>
        /// Builds the walked token list and pairs the brackets.
        /// </summary>
        private void Prepare()
        {
            // Comments and regions are dropped up to and including their end token, which the
            // loop's i++ steps over; with no end token the remaining tokens are dropped.
            int n = tokeniser.GetNbTokens();
            for (int i = 0; i < n; i++)
            {
                String t = tokeniser.GetTokenAt(i);
                String end = null;
                if (t == "//") end = "//_end";
                if (t == "/*") end = "*/";
                if (t == "#region") end = "#region_end";
                if (t == "#endregion") end = "#endregion_end";
                if (end != null)
                {
                    while (i < n && tokeniser.GetTokenAt(i) != end) i++;
                    continue;
                }
                if (t == " " || t.Length == 0) continue;
                tokens.Add(t);
                raw.Add(i);
                // A string arrives as three Tokeniser tokens, opening quote, text and closing
                // quote; the entry keeps the opening quote's index and the text as its literal.
                if (t == "\"" && i + 2 < n)
                {
                    literals.Add(tokeniser.GetTokenAt(i + 1));
                    i += 2;
                }
                else if (t == "'")
                {
                    // A char literal is read from the script between its quotes and decoded; its
                    // entry keeps the opening quote's index.
                    int j = i + 1;
                    while (j < n && tokeniser.GetTokenAt(j) != "'") j++;
                    if (j >= n) throw new HRScriptExc("Unclosed char literal", i);
                    int pos = 0, len = 0, endPos = 0;
                    tokeniser.GetTokenPos(i, ref pos, ref len);
                    tokeniser.GetTokenPos(j, ref endPos, ref len);
                    if (endPos == pos + 2 && script[pos + 1] == '\\' && j + 1 < n && tokeniser.GetTokenAt(j + 1) == "'")
                    {
                        // '\'' : the quote after the backslash is the char itself.
                        j++;
                        tokeniser.GetTokenPos(j, ref endPos, ref len);
                    }
                    literals.Add(DecodeChar(script.Substring(pos + 1, endPos - pos - 1), i));
                    i = j;
                }
                else
                {
                    literals.Add(noLiteral);
                }
            }

            match = new int[tokens.Count];
            // Brackets are paired with a stack; literal entries are left out of the pairing.
            Stack<int> open = new Stack<int>();
            for (int p = 0; p < tokens.Count; p++)
            {
                if (IsLiteral(p)) continue;
                String t = tokens[p];
                if (t == "(" || t == "[" || t == "{")
                {
                    open.Push(p);
                }
                else if (t == ")" || t == "]" || t == "}")
                {
                    String opener = t == ")" ? "(" : t == "]" ? "[" : "{";
                    if (open.Count == 0) throw Error("No '" + opener + "' before '" + t + "'", p);
                    int o = open.Pop();
                    // A mismatch is reported at the opener, e.g. `( ]` names the missing ')'.
                    if (tokens[o] != opener) throw Error("Missing '" + Closer(tokens[o]) + "'", o);
                    match[o] = p;
                    match[p] = o;
                }
            }
            // Leftover openers are reported at the innermost one still open.
            if (open.Count > 0) throw Error("Missing '" + Closer(tokens[open.Peek()]) + "'", open.Peek());
        }

        private static String Closer(String opener)
        {
            return opener == "(" ? ")" : opener == "[" ? "]" : "}";
        }

        private object DecodeChar(String s, int rawPos)
        {
            String d = s.Replace("\\\\", "\u0001").Replace("\\n", "\n").Replace("\\r", "\r").Replace("\\t", "\t")
                .Replace("\\0", "\0").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\u0001", "\\");
            if (d.Length != 1) throw new HRScriptExc("Bad char literal '" + s + "'", rawPos);
            return d[0];
        }

        // ***************************** Declarations *****************************

        private static readonly String[] modifiers = { "public", "private", "protected", "internal", "static",
            "sealed", "abstract", "partial", "override", "virtual", "readonly", "const", "new", "unsafe" };

        /// <summary>
        /// Each class written with ':' and the token index of the first name after it; only that
        /// name is resolved, once all classes are declared.
        /// </summary>
        private List<KeyValuePair<Scope, int>> bases = new List<KeyValuePair<Scope, int>>();

        /// <summary>
        /// Walks using, namespace and class declarations between p and end; a namespace recurses
        /// over its braces with its dotted name as prefix, so `namespace A { namespace B { class C`
        /// registers A.B.C.
        /// </summary>
        private void Declare(int p, int end, Scope container, String prefix)
        {
            while (p < end)
            {
                String t = T(p);
                if (t == "using")
                {
                    // An unknown namespace is kept in the list; it only resolves nothing.
                    if (!HRTools.usings.Contains(T(p + 1))) HRTools.usings.Add(T(p + 1));
                    typeCache.Clear();
                    Expect(p + 2, ";");
                    p += 3;
                }
                else if (t == "namespace")
                {
                    Scope ns = new Scope("namespace");
                    ns.parentScope = container;
                    ns.fullName = prefix + T(p + 1);
                    Expect(p + 2, "{");
                    Declare(p + 3, match[p + 2], ns, ns.fullName + ".");
                    p = match[p + 2] + 1;
                }
                else if (t == ";")
                {
                    p++;
                }
                else
                {
                    while (Array.IndexOf(modifiers, T(p)) >= 0) p++;
                    // After modifiers only class is accepted at this level.
                    if (T(p) != "class") throw Error("Unexpected '" + T(p) + "'", p);
                    p = DeclareClass(p, container, prefix);
                }
            }
        }

        /// <summary>
        /// The class is registered and queued in classOrder before its body is read, so nested
        /// classes follow it. A member named like the class and followed by '(' is a constructor
        /// with no return type; otherwise a type and a name come first, then '(' for a method or a
        /// field list.
        /// </summary>
        private int DeclareClass(int p, Scope container, String prefix)
        {
            String name = T(p + 1);
            Scope cls = new Scope("class");
            cls.parentScope = container;
            cls.fullName = prefix + name;
            classes[cls.fullName] = cls;
            classes[name] = cls;
            classOrder.Add(cls);
            instanceInits[cls] = new List<KeyValuePair<String, int>>();
            p += 2;
            if (T(p) == ":")
            {
                // Only the position is kept; everything up to '{' is passed over here.
                bases.Add(new KeyValuePair<Scope, int>(cls, p + 1));
                while (p < tokens.Count && T(p) != "{") p++;
            }
            Expect(p, "{");
            int end = match[p];
            p++;
            while (p < end)
            {
                bool stat = false;
                while (Array.IndexOf(modifiers, T(p)) >= 0)
                {
                    // const counts as static.
                    if (T(p) == "static" || T(p) == "const") stat = true;
                    p++;
                }
                if (T(p) == ";")
                {
                    p++;
                    continue;
                }
                if (T(p) == "class")
                {
                    p = DeclareClass(p, cls, cls.fullName + ".");
                    continue;
                }
                if (T(p) == name && T(p + 1) == "(")
                {
                    p = DeclareFunction(cls, null, name, p + 1, false);
                    continue;
                }
                int typePos = p;
                Type type = ParseType(ref p);
                if (type == null) throw Error("Unknown type " + T(typePos), typePos);
                if (T(p + 1) == "(")
                {
                    p = DeclareFunction(cls, type, T(p), p + 1, stat);
                    continue;
                }
                while (true)
                {
                    String field = T(p);
                    Instance inst = new Instance(type);
                    inst.stat = stat;
                    inst.o = DefaultOf(type);
                    // A non-static field goes into the class scope under a changed key, so a plain
                    // lookup of its name in the class does not find it; static fields keep the
                    // plain name.
                    cls.instances[stat ? field : field + "_disable_because_non_stat"] = inst;
                    p++;
                    if (T(p) == "=")
                    {
                        // The initialiser is only located now and SkipExpression moves to its ','
                        // or ';'; in `static int a = 1, b;` the position of 1 is recorded for a
                        // and b is read next.
                        if (stat) staticInits.Add(new KeyValuePair<Scope, KeyValuePair<String, int>>(cls, new KeyValuePair<String, int>(field, p + 1)));
                        else instanceInits[cls].Add(new KeyValuePair<String, int>(field, p + 1));
                        p = SkipExpression(p + 1);
                    }
                    if (T(p) != ",") break;
                    p++;
                }
                Expect(p, ";");
                p++;
            }
            return end + 1;
        }

        /// <summary>
        /// p is at the parameter list's "("; returns the token after the body.
        /// </summary>
        private int DeclareFunction(Scope cls, Type retType, String name, int p, bool stat)
        {
            // Parameters are read as type then name with an optional ','; functions are keyed by
            // name alone, so a later one with the same name replaces an earlier one, and start is
            // the body's '{' as ExecBlockIn expects.
            List<Type> types = new List<Type>();
            List<String> names = new List<String>();
            int q = p + 1;
            while (q < match[p])
            {
                int typePos = q;
                Type t = ParseType(ref q);
                if (t == null) throw Error("Unknown type " + T(typePos), typePos);
                types.Add(t);
                names.Add(T(q));
                q++;
                if (T(q) == ",") q++;
            }
            int body = match[p] + 1;
            Expect(body, "{");
            cls.functions[name] = new Function(retType, types.ToArray(), names.ToArray(), body, stat);
            return match[body] + 1;
        }

        private void ResolveBases()
        {
            foreach (KeyValuePair<Scope, int> b in bases)
            {
                // A script class is looked up first, relative to the derived class; otherwise the
                // name must resolve to a .NET type, stored as baseClass.
                Scope baseScope = FindClass(T(b.Value), b.Key);
                if (baseScope != null)
                {
                    b.Key.baseScope = baseScope;
                    continue;
                }
                Type t = ResolveType(T(b.Value));
                if (t == null) throw Error("Unknown base class " + T(b.Value), b.Value);
                b.Key.baseClass = t;
            }
        }

        private Scope FindClass(String name, Scope from)
        {
            Scope cls;
            // Tries the name under each enclosing scope's full name from the inside out, then
            // alone; for D seen from class C in namespaces A and B, A.B.C.D, A.B.D and A.D are
            // tried before D.
            for (Scope s = from; s != null; s = s.parentScope)
            {
                if (s.fullName.Length > 0 && classes.TryGetValue(s.fullName + "." + name, out cls)) return cls;
            }
            return classes.TryGetValue(name, out cls) ? cls : null;
        }

        /// <summary>
        /// Makes an object of a script class: its scope, its field initialisers, its constructor.
        /// </summary>
        private Scope CreateObject(Scope cls, object[] args, int p)
        {
            // The constructor is the function stored under the class's short name; p is a tokens
            // index, turned into a raw index for errors, and without a constructor only an empty
            // argument list is accepted.
            Scope obj = cls.MakeInstance();
            InitFields(cls, obj);
            Function ctor;
            String shortName = cls.fullName.Substring(cls.fullName.LastIndexOf('.') + 1);
            if (cls.functions.TryGetValue(shortName, out ctor))
            {
                CallScript(ctor, obj, args, raw[p]);
            }
            else if (args.Length > 0)
            {
                throw Error("No constructor of " + shortName + " takes arguments", p);
            }
            return obj;
        }

        private void InitFields(Scope cls, Scope obj)
        {
            // A script base object is initialised first, so base initialisers run before the
            // derived class's; each expression is evaluated in the object's scope.
            if (obj.baseObject is Scope) InitFields(cls.baseScope, (Scope)obj.baseObject);
            foreach (KeyValuePair<String, int> init in instanceInits[cls])
            {
                int q = init.Value;
                Instance inst = obj.instances[init.Key];
                inst.o = Coerce(EvalInitialiser(ref q, obj, inst.t), inst.t);
            }
        }

        private static object DefaultOf(Type t)
        {
            // Value types get their zero value, such as 0 or false; void and reference types get
            // null.
            return t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
        }

        // ***************************** Functions *****************************

        private bool FindFunction(Scope s, String name, out Function f, out Scope owner)
        {
            // At each level the scope's own functions come first, then its base chain (the base
            // object for an object scope, the base class scope otherwise), and only then the
            // enclosing scope; owner is where the function was found.
            for (; s != null; s = s.parentScope)
            {
                if (s.functions.TryGetValue(name, out f))
                {
                    owner = s;
                    return true;
                }
                Scope baseScope = s.scopeType == "object" ? s.baseObject as Scope : s.baseScope;
                if (baseScope != null && FindFunction(baseScope, name, out f, out owner)) return true;
            }
            f = null;
            owner = null;
            return false;
        }

        private object CallScript(Function f, Scope owner, object[] args, int rawPos)
        {
            // A static function reached through an object runs in the object's parent scope; a
            // non-static one reached from a non-object scope is refused.
            Scope self = owner;
            if (f.stat && owner.scopeType == "object") self = owner.parentScope;
            if (!f.stat && owner.scopeType != "object")
            {
                throw new HRScriptExc("A non-static function needs an object", rawPos);
            }
            // Only the count is checked; each argument is coerced to its parameter type.
            if (args.Length != f.argNames.Length)
            {
                throw new HRScriptExc("The function takes " + f.argNames.Length + " arguments", rawPos);
            }
            Scope fs = new Scope("function");
            fs.parentScope = self;
            for (int i = 0; i < args.Length; i++)
            {
                Instance inst = new Instance(f.argTypes[i]);
                inst.o = Coerce(args[i], f.argTypes[i]);
                fs.instances[f.argNames[i]] = inst;
            }
            try
            {
                ExecBlockIn(f.start, fs);
            }
            catch (HRScriptCtrl c)
            {
                // A return signal ends the call; constructors have no retType, so their value is
                // passed back uncoerced, and running off the end gives null.
                if (c.type == "return") return f.retType == null ? c.value : Coerce(c.value, f.retType);
                throw;
            }
            return null;
        }

        /// <summary>
        /// A bare function name used as a value: it names the function with the enclosing object or
        /// class scope.
        /// </summary>
        private RHSFunctionPtr FunctionPtr(String name, Scope s)
        {
            // Returns null when no object or class scope encloses s.
            for (; s != null; s = s.parentScope)
            {
                if (s.scopeType == "object" || s.scopeType == "class") return new RHSFunctionPtr(name, s);
            }
            return null;
        }

        private Delegate MakeDelegate(Type delegateType, RHSFunctionPtr ptr, int p)
        {
            // The delegate is chosen by the arity of its Invoke: none binds
            // RHSFunctionPtrThread.Run, two, the (sender, args) shape of event handlers, binds
            // CSSEventHandler.handler, and any other count is an error.
            int nbParams = delegateType.GetMethod("Invoke").GetParameters().Length;
            if (nbParams == 0)
            {
                RHSFunctionPtrThread runner = new RHSFunctionPtrThread(this, ptr, raw[p]);
                return Delegate.CreateDelegate(delegateType, runner, runner.GetType().GetMethod("Run"));
            }
            if (nbParams == 2)
            {
                CSSEventHandler handler = new CSSEventHandler(this, ptr.fName, raw[p], ptr.fScope);
                return Delegate.CreateDelegate(delegateType, handler, handler.GetType().GetMethod("handler"));
            }
            throw Error("Delegate " + delegateType.Name + " can't call a script function", p);
        }
    }

    /// <summary>
    /// A .NET exception raised by script code, with the token it came from; the script's own
    /// try/catch sees InnerException.
    /// </summary>
    public class ScriptNetException : Exception
    {
        /// <summary>
        /// Raw Tokeniser index of the statement that raised the exception.
        /// </summary>
        public int tokenPos;

        public ScriptNetException(Exception inner, int tp)
            : base(inner.Message, inner)
        {
            tokenPos = tp;
        }
    }
}
