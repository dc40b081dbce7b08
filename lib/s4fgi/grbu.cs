using System;

namespace s4fgi
{
    public interface grbu
    {
        grbt pkji(System.Collections.Generic.IEnumerable<grcx> items);
    }
}
