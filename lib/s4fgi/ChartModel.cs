using System;

namespace s4fgi
{
    public interface ChartModel
    {
        event Action ValueChanged;
        bool Value { get; set; }
    }
}
