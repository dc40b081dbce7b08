using System;

namespace s4fgi
{
    public interface grea
    {
        event Action fyjn;
        void aeil(object value);
        object aeim();
        object qjis { get; set; }
        object qjit { get; set; }
    }
}
