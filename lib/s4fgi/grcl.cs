using System;

namespace s4fgi
{
    public interface grcl
    {
        IProgressBarView tjwm();
    }
}
