using System;

namespace s4fgi
{
    public interface grcj
    {
        IOptimizerView fnac();
    }
}
