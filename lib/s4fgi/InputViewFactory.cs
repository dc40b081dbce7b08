using System;

namespace s4fgi
{
    public interface InputViewFactory
    {
        IInputView CreateView();
    }
}
