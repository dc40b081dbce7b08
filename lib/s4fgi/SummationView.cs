using System;

namespace s4fgi
{
    public interface SummationView
    {
        event Action<double> LimitFrequencyChanged;
        event Action<bool> ComplexSummationChanged;
        void SetComplexSummation(object value);
        void SetFrequencies(object value);
        void SetLimitFrequency(object value);
    }
}
