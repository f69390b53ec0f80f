/*
 * Names a script function together with a scope to go with it.
 */
using System;

namespace csinterpretor
{
    public class RHSFunctionPtr
    {
        public String fName;
        public Scope fScope;

        public RHSFunctionPtr(String n, Scope s)
        {
            fName = n;
            fScope = s;
        }
    }
}
