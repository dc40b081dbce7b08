using System;

namespace s4fgi
{
    public interface LegendUi
    {
        void tory(object value);
        void torx(object value);
        void torz(object value);
    }
}
