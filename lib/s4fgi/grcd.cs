using System;

namespace s4fgi
{
    public interface grcd
    {
        IOptimizerView vlth();
    }
}
