using System;

namespace s4fgi
{
    public interface IOptimizerView
    {
        void SetGraphView(object value);
        string OptimizationName { get; set; }
    }
}
