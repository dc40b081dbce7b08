using System;

namespace s4fgi
{
    public interface grcl
    {
        grck tjwm();
    }
}
