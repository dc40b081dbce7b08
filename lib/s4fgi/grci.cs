using System;

namespace s4fgi
{
    public interface grci
    {
        void hvue(object value);
        string kqxw { get; set; }
    }
}
