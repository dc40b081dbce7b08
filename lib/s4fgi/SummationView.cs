using System;

namespace s4fgi
{
    public interface SummationView
    {
        event Action<double> affd;
        event Action<bool> affe;
        void kpep(object value);
        void kpeq(object value);
        void kpeo(object value);
    }
}
