using System;

namespace s4fgi
{
    public interface ILinearrayView
    {
        event Action lguk;
        event Action lgul;
        void uvxw(object value);
        void uvxx(object value);
        void uvxz();
        void uvxy();
        bool kkrf { get; set; }
    }
}
