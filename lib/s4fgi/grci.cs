using System;

namespace s4fgi
{
    public interface grci
    {
        void hvue(object value);
        object kqxw { get; set; }
    }
}
