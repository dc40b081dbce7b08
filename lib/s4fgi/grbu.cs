using System;

namespace s4fgi
{
    public interface grbu
    {
        grbt pkji(object value);
    }
}
