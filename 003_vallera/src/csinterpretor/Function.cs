/*
 * Holds a script function's signature: its return type, parameter types and names, a static flag,
 * and an integer start position.
 */
using System;

namespace csinterpretor
{
    public class Function
    {
        public Type retType;
        public Type[] argTypes;
        public String[] argNames;
        public bool stat;
        public int start;

        public Function(Type rt, Type[] ats, String[] ans, int s, bool st)
        {
            retType = rt;
            argTypes = ats;
            argNames = ans;
            start = s;
            stat = st;
        }
    }
}
