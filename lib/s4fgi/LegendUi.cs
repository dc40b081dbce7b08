using System;

namespace s4fgi
{
    public interface LegendUi
    {
        void tory(object value);
        void torx(object value);
        object torz(object value);
    }
}
