using System;

namespace s4fgi
{
    public interface RulerModel
    {
        event Action qbqw;
        event Action qbqx;
        event Action qbqu;
        event Action qbqv;
        void vevd(object value);
        void veve(object value);
        void vevc();
        void vevf();
        object qfpf { get; set; }
        int qfpg { get; set; }
    }
}
