using System;

namespace s4fgi
{
    public interface IOptimizerView
    {
        void hvue(object value);
        string kqxw { get; set; }
    }
}
