using System;

namespace s4fgi
{
    public interface SummationView
    {
        event Action<double> affd;
        event Action<bool> affe;
        object kpep(object value);
        object kpeq(object value);
        object kpeo(object value);
    }
}
