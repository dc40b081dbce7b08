using System;

namespace s4fgi
{
    public interface grel
    {
        ILinearrayView fiii();
    }
}
