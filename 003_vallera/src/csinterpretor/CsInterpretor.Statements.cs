/*
 * Executes script statements by walking the prepared token list: ExecStatement dispatches on the
 * keyword at a position, runs that statement in a scope and returns the position after it, so
 * blocks and loops advance by chaining those returns. Each block, loop pass, taken branch and
 * catch gets a fresh child scope whose parent is the enclosing one. return, break and continue
 * travel as HRScriptCtrl exceptions up to CallScript, RunLoopBody or ExecSwitch, while .NET
 * failures are wrapped as ScriptNetException at the innermost failing statement. The Skip methods
 * find where a statement, expression or operand ends without running it, using match to jump over
 * bracketed groups.
 */
using System;
using System.Collections.Generic;

namespace csinterpretor
{
    public partial class CsInterpretor
    {
        /// <summary>
        /// Runs the statements between the "{" at p and its "}" in scope s.
        /// </summary>
        private void ExecBlockIn(int p, Scope s)
        {
            // match pairs each bracket with its partner, so end is the closing '}'; each
            // ExecStatement call returns where the next statement begins.
            int end = match[p];
            int q = p + 1;
            while (q < end) q = ExecStatement(q, s);
        }

        /// <summary>
        /// Names declared inside the block go into this new scope and disappear with it, leaving s
        /// untouched.
        /// </summary>
        private Scope Child(Scope s)
        {
            Scope b = new Scope("block");
            b.parentScope = s;
            return b;
        }

        /// <summary>
        /// Runs the statement at p and returns the token after it.
        /// </summary>
        private int ExecStatement(int p, Scope s)
        {
            // Script errors, control signals and already wrapped exceptions pass through
            // unchanged, so only the innermost failing statement wraps and the reported token is
            // the one closest to the failure.
            try
            {
                return ExecStatementCore(p, s);
            }
            catch (HRScriptExc)
            {
                throw;
            }
            catch (HRScriptCtrl)
            {
                throw;
            }
            catch (ScriptNetException)
            {
                throw;
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // Reflection calls wrap the real exception in TargetInvocationException; its
                // InnerException is kept so a script catch sees the original type.
                throw new ScriptNetException(e.InnerException, raw[p]);
            }
            catch (Exception e)
            {
                // Any other .NET exception, such as a division by zero inside an expression, is
                // tagged with this statement's raw Tokeniser index.
                throw new ScriptNetException(e, raw[p]);
            }
        }

        private int ExecStatementCore(int p, Scope s)
        {
            // A literal gets an empty key, so a string whose text equals a keyword never selects a
            // case.
            String t = IsLiteral(p) ? "" : T(p);
            switch (t)
            {
                case "{":
                    ExecBlockIn(p, Child(s));
                    return match[p] + 1;
                case ";":
                    return p + 1;
                case "if":
                {
                    Expect(p + 1, "(");
                    bool cond = EvalCondition(p + 1, s);
                    // Both branches are skipped before either runs, so end is known whatever cond
                    // is; for `if (a) x(); else y();` end lands after `y();`.
                    int thenPos = match[p + 1] + 1;
                    int end = SkipStatement(thenPos);
                    int elsePos = -1;
                    // An else is only taken when it directly follows the then-statement.
                    if (T(end) == "else" && !IsLiteral(end))
                    {
                        elsePos = end + 1;
                        end = SkipStatement(elsePos);
                    }
                    if (cond) ExecStatement(thenPos, Child(s));
                    else if (elsePos >= 0) ExecStatement(elsePos, Child(s));
                    return end;
                }
                case "while":
                {
                    Expect(p + 1, "(");
                    int body = match[p + 1] + 1;
                    // The condition at p+1 is evaluated again before every pass; the loop's end is
                    // found by skipping the body afterwards.
                    while (EvalCondition(p + 1, s))
                    {
                        if (RunLoopBody(body, s)) break;
                    }
                    return SkipStatement(body);
                }
                case "do":
                {
                    // The body starts right after do; skipping it lands on the while keyword,
                    // whose parenthesised condition follows.
                    int whilePos = SkipStatement(p + 1);
                    Expect(whilePos, "while");
                    do
                    {
                        if (RunLoopBody(p + 1, s)) break;
                    }
                    while (EvalCondition(whilePos + 1, s));
                    // +2 steps over the condition's ')' and the ';' after it.
                    return match[whilePos + 1] + 2;
                }
                case "for":
                    return ExecFor(p, s);
                case "switch":
                    return ExecSwitch(p, s);
                case "return":
                {
                    // A bare `return;` carries null; the value reaches CallScript as an
                    // HRScriptCtrl exception, unwinding every statement in between.
                    if (T(p + 1) == ";" && !IsLiteral(p + 1)) throw new HRScriptCtrl("return", null);
                    int q = p + 1;
                    object v = ParseExpr(ref q, s);
                    Expect(q, ";");
                    throw new HRScriptCtrl("return", v);
                }
                case "break":
                case "continue":
                    Expect(p + 1, ";");
                    // RunLoopBody or ExecSwitch consumes this; outside them it keeps unwinding.
                    throw new HRScriptCtrl(t);
                case "throw":
                {
                    int q = p + 1;
                    // A value that is not an Exception, null included, is a script error; the
                    // wrapped exception can be caught by a script catch whose type matches it.
                    Exception ex = ParseExpr(ref q, s) as Exception;
                    if (ex == null) throw Error("throw needs an exception", p);
                    throw new ScriptNetException(ex, raw[p]);
                }
                case "try":
                    return ExecTry(p, s);
            }

            int afterType = p;
            // A name already known as a variable is never read as a type, so `x = 1;` stays an
            // expression. A declaration needs a type, then a name followed by '=', ';' or ','; for
            // `int a = 1, b;` the type is int and afterType is at a.
            Type type = IsVariable(t, s) ? null : ParseType(ref afterType);
            if (type != null && IsName(afterType) && (T(afterType + 1) == "=" || T(afterType + 1) == ";" || T(afterType + 1) == ","))
            {
                int end = ExecDeclaration(afterType, type, s);
                Expect(end, ";");
                return end + 1;
            }

            // Anything else is an expression run for its side effects and must end with ';'.
            int e = p;
            ParseExpr(ref e, s);
            Expect(e, ";");
            return e + 1;
        }

        /// <summary>
        /// Declares the variables from p (the first name) on; returns the token after the last one.
        /// </summary>
        private int ExecDeclaration(int p, Type type, Scope s)
        {
            // Each name gets its own Instance, holding the type's default value and then the
            // coerced initialiser when '=' follows. Writing s.instances[name] replaces a variable
            // of the same name already in this scope. The loop stops at the first token that is
            // not ',', which the caller checks is ';'.
            while (true)
            {
                if (!IsName(p)) throw Error("Variable name expected", p);
                String name = T(p);
                Instance inst = new Instance(type);
                inst.o = DefaultOf(type);
                p++;
                if (T(p) == "=")
                {
                    p++;
                    inst.o = Coerce(EvalInitialiser(ref p, s, type), type);
                }
                s.instances[name] = inst;
                if (T(p) != ",") return p;
                p++;
            }
        }

        private bool EvalCondition(int p, Scope s)
        {
            // p is the '('; the expression must end exactly at its ')' and yield a bool, with no
            // conversion from other types.
            int q = p + 1;
            object v = ParseExpr(ref q, s);
            if (q != match[p]) throw Error("')' expected", q);
            if (!(v is bool)) throw Error("Condition is not a bool", p + 1);
            return (bool)v;
        }

        /// <summary>
        /// Runs one pass of a loop body; true when it ends with break.
        /// </summary>
        private bool RunLoopBody(int body, Scope s)
        {
            // Each pass runs in a new child scope, so variables declared in the body start afresh;
            // continue ends only this pass, while return and other signals propagate.
            try
            {
                ExecStatement(body, Child(s));
            }
            catch (HRScriptCtrl c)
            {
                if (c.type == "break") return true;
                if (c.type != "continue") throw;
            }
            return false;
        }

        /// <summary>
        /// fs holds the init variables across all passes, and each body pass gets its own child of
        /// fs. For `for (int i = 0; i &lt; 3; i++) body`, q stops at the first ';', condPos is at
        /// the i of `i &lt; 3`, iterPos ends at the i of `i++`, and body follows the ')'. Condition
        /// and iterator are parsed again on every pass; an empty condition loops until break.
        /// </summary>
        private int ExecFor(int p, Scope s)
        {
            Expect(p + 1, "(");
            int close = match[p + 1];
            Scope fs = Child(s);
            int q = p + 2;
            // The init part is a declaration when it starts with a type and a name, otherwise a
            // comma list of expressions.
            if (T(q) != ";")
            {
                int afterType = q;
                Type type = IsVariable(T(q), fs) ? null : ParseType(ref afterType);
                if (type != null && IsName(afterType)) q = ExecDeclaration(afterType, type, fs);
                else ParseExprList(ref q, fs);
            }
            Expect(q, ";");
            int condPos = q + 1;
            // With an empty condition, condPos itself is the second ';'.
            int iterPos = T(condPos) == ";" ? condPos : SkipExpression(condPos);
            Expect(iterPos, ";");
            iterPos++;
            int body = close + 1;
            while (true)
            {
                if (T(condPos) != ";")
                {
                    int c = condPos;
                    object v = ParseExpr(ref c, fs);
                    if (!(v is bool)) throw Error("Condition is not a bool", condPos);
                    if (!(bool)v) break;
                }
                if (RunLoopBody(body, fs)) break;
                int i = iterPos;
                // i < close means the iterator part is not empty.
                if (i < close) ParseExprList(ref i, fs);
            }
            return SkipStatement(body);
        }

        /// <summary>
        /// Results are discarded; this serves the for loop's init and iterator parts, such as `i++,
        /// j--`.
        /// </summary>
        private void ParseExprList(ref int p, Scope s)
        {
            ParseExpr(ref p, s);
            while (T(p) == ",")
            {
                p++;
                ParseExpr(ref p, s);
            }
        }

        /// <summary>
        /// Every case label is evaluated during the scan and the first one AreEqual to v wins;
        /// default is used only when none matches. Running starts there and steps over later
        /// labels, so control falls through them until a break, which is consumed here, while
        /// continue and return go on outward. With no match and no default nothing runs.
        /// </summary>
        private int ExecSwitch(int p, Scope s)
        {
            Expect(p + 1, "(");
            int q = p + 2;
            object v = ParseExpr(ref q, s);
            int block = match[p + 1] + 1;
            Expect(block, "{");
            int end = match[block];

            // Finds the label that matches, then runs from there to the block's end or a break.
            int start = -1;
            int defaultStart = -1;
            // Bracketed groups are jumped whole, so labels inside nested blocks, such as an inner
            // switch, are not taken as this switch's labels.
            for (int i = block + 1; i < end; i = T(i) == "{" || T(i) == "(" || T(i) == "[" ? match[i] + 1 : i + 1)
            {
                if (IsLiteral(i)) continue;
                if (T(i) == "default" && T(i + 1) == ":")
                {
                    defaultStart = i + 2;
                }
                else if (T(i) == "case")
                {
                    int c = i + 1;
                    object label = ParseExpr(ref c, s);
                    Expect(c, ":");
                    if (start < 0 && AreEqual(v, label)) start = c + 1;
                }
            }
            if (start < 0) start = defaultStart;
            if (start < 0) return end + 1;
            Scope ss = Child(s);
            try
            {
                int i = start;
                while (i < end)
                {
                    // Labels met while running are stepped over, not evaluated again.
                    if (T(i) == "case" && !IsLiteral(i))
                    {
                        while (T(i) != ":") i++;
                        i++;
                    }
                    else if (T(i) == "default" && T(i + 1) == ":")
                    {
                        i += 2;
                    }
                    else
                    {
                        i = ExecStatement(i, ss);
                    }
                }
            }
            catch (HRScriptCtrl c)
            {
                if (c.type != "break") throw;
            }
            return end + 1;
        }

        /// <summary>
        /// The clauses are located first so q, the token after the whole statement, is known. Only
        /// ScriptNetException is caught, covering .NET failures and script throw; script errors and
        /// return, break or continue pass through with the finally block still running. Catch
        /// clauses are tried in order against the inner exception, one without a parenthesised type
        /// takes any, and an unmatched exception is rethrown after finally.
        /// </summary>
        private int ExecTry(int p, Scope s)
        {
            Expect(p + 1, "{");
            int q = match[p + 1] + 1;
            List<int> catches = new List<int>();
            int finallyPos = -1;
            while (T(q) == "catch" || T(q) == "finally")
            {
                if (T(q) == "finally")
                {
                    // finallyPos is the '{' after finally; catches keeps the index of each catch
                    // keyword.
                    finallyPos = q + 1;
                }
                else
                {
                    catches.Add(q);
                }
                q++;
                if (T(q) == "(") q = match[q] + 1;
                Expect(q, "{");
                q = match[q] + 1;
            }
            try
            {
                ExecBlockIn(p + 1, Child(s));
            }
            catch (ScriptNetException e)
            {
                Exception inner = e.InnerException;
                bool handled = false;
                foreach (int c in catches)
                {
                    Scope cs = Child(s);
                    int block = c + 1;
                    if (T(c + 1) == "(")
                    {
                        int t = c + 2;
                        Type type = ParseType(ref t);
                        if (type == null) throw Error("Unknown type " + T(c + 2), c + 2);
                        if (!type.IsInstanceOfType(inner)) continue;
                        // A name after the type, as in `catch (IOException ex)`, is bound in the
                        // catch block's own scope.
                        if (t < match[c + 1])
                        {
                            Instance inst = new Instance(type);
                            inst.o = inner;
                            cs.instances[T(t)] = inst;
                        }
                        block = match[c + 1] + 1;
                    }
                    handled = true;
                    ExecBlockIn(block, cs);
                    break;
                }
                if (!handled) throw;
            }
            finally
            {
                if (finallyPos >= 0) ExecBlockIn(finallyPos, Child(s));
            }
            return q;
        }

        // ***************************** Skipping *****************************

        /// <summary>
        /// Returns the token after the statement at p, without running it.
        /// </summary>
        private int SkipStatement(int p)
        {
            // Mirrors ExecStatementCore's grammar: compound statements are measured through match,
            // e.g. a switch ends after the '}' paired with the '{' that follows its ')'.
            String t = IsLiteral(p) ? "" : T(p);
            switch (t)
            {
                case "{":
                    return match[p] + 1;
                case "if":
                {
                    int end = SkipStatement(match[p + 1] + 1);
                    if (T(end) == "else") end = SkipStatement(end + 1);
                    return end;
                }
                case "while":
                case "for":
                    return SkipStatement(match[p + 1] + 1);
                case "switch":
                    return match[match[p + 1] + 1] + 1;
                case "do":
                {
                    int w = SkipStatement(p + 1);
                    return match[w + 1] + 2;
                }
                case "try":
                {
                    int q = match[p + 1] + 1;
                    while (T(q) == "catch" || T(q) == "finally")
                    {
                        q++;
                        if (T(q) == "(") q = match[q] + 1;
                        q = match[q] + 1;
                    }
                    return q;
                }
            }
            // Brackets are jumped whole, so a ';' inside parentheses or a brace body does not end
            // the statement.
            while (p < tokens.Count && (T(p) != ";" || IsLiteral(p)))
            {
                p = IsOpener(p) ? match[p] + 1 : p + 1;
            }
            return p + 1;
        }

        private bool IsOpener(int p)
        {
            String t = T(p);
            return !IsLiteral(p) && (t == "(" || t == "[" || t == "{");
        }

        /// <summary>
        /// Returns the "," ";" or closing bracket that ends the expression at p.
        /// </summary>
        private int SkipExpression(int p)
        {
            // Stops at the first separator or closing bracket at the starting depth; from f in
            // `f(a, b), c` it returns the ',' before c, and with none it returns tokens.Count.
            while (p < tokens.Count)
            {
                String t = T(p);
                if (!IsLiteral(p) && (t == "," || t == ";" || t == ")" || t == "]" || t == "}")) return p;
                p = IsOpener(p) ? match[p] + 1 : p + 1;
            }
            return p;
        }

        /// <summary>
        /// Skips the right operand of a short-circuited operator of precedence prec.
        /// </summary>
        private int SkipOperand(int p, int prec)
        {
            // It ends at a separator, ':', an assignment operator, or any operator whose
            // precedence is prec or lower, so operators binding tighter stay inside the skipped
            // operand; a negative precedence marks a token that is not an operator.
            while (p < tokens.Count)
            {
                String t = T(p);
                if (!IsLiteral(p))
                {
                    if (t == "," || t == ";" || t == ")" || t == "]" || t == "}" || t == ":" || IsAssignOp(t)) return p;
                    int pr = Precedence(t);
                    if (pr >= 0 && pr <= prec) return p;
                }
                p = IsOpener(p) ? match[p] + 1 : p + 1;
            }
            return p;
        }
    }
}
