using System;

namespace s4fgi
{
    public interface grea
    {
        event Action fyjn;
        void aeil(object value);
        object aeim();
        string qjis { get; set; }
        int qjit { get; set; }
    }
}
