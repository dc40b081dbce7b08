using System;

namespace s4fgi
{
    public interface ICopyFlagsViewFactory
    {
        ICopyFlagsView CreateView();
    }
}
