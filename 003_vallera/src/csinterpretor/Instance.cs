/*
 * Pairs a value with its type and a static flag; GetCopy returns a new Instance that points at the
 * same object o.
 */
using System;

namespace csinterpretor
{
    public class Instance
    {
        public object o;
        public Type t;
        public bool stat;

        public Instance(Type tt)
        {
            t = tt;
        }

        public Instance GetCopy()
        {
            Instance copy = new Instance(t);
            copy.stat = stat;
            copy.o = o;

            return copy;
        }
    }
}
