/*
 * Represents one level of script scope, holding its variables and functions and a link to its
 * parent. MakeInstance turns a class scope into a new object scope. It builds the base object from
 * either a .NET base class or a script base scope. Non-static variables are copied so each object
 * gets its own, while static variables and the function table are shared.
 */
using System;
using System.Collections.Generic;

namespace csinterpretor
{
    public class Scope
    {
        public Scope parentScope;
        public String scopeType = "";
        public String fullName = "";
        public Type baseClass;
        public Scope baseScope;
        public object baseObject;
        public Dictionary<String, Instance> instances = new Dictionary<String, Instance>();
        public Dictionary<String, Function> functions = new Dictionary<String, Function>();

        private Scope()
        {
        }

        public Scope(String st)
        {
            scopeType = st;
        }

        public Scope MakeInstance()
        {
            Scope s = new Scope();
            s.parentScope = this;
            s.scopeType = "object";
            s.baseClass = this.baseClass;
            s.baseScope = this.baseScope;

            if (baseClass != null)
            {
                // The base class needs a public parameterless constructor.
                s.baseObject = baseClass.GetConstructor(new Type[] { }).Invoke(null);
            }

            if (baseScope != null)
            {
                // When both a base class and a base scope are set, this assignment runs second, so
                // the script base scope wins.
                s.baseObject = baseScope.MakeInstance();
            }

            foreach (KeyValuePair<String, Instance> ii in instances)
            {
                String key = ii.Key;

                // The marker suffix is dropped, so "count_disable_because_non_stat" becomes
                // "count".
                if (key.EndsWith("_disable_because_non_stat"))
                {
                    key = key.Replace("_disable_because_non_stat", "");
                }

                if (!instances[ii.Key].stat)
                {
                    s.instances[key] = ii.Value.GetCopy();
                }
                else
                {
                    s.instances[key] = ii.Value;
                }
            }

            s.functions = functions;

            return s;
        }
    }
}
