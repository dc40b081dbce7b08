using System;

namespace s4fgi
{
    public interface LegendUi
    {
        void SetLegend(object value);
        void SetFrame(object value);
        void SetEmpty(object value);
    }
}
