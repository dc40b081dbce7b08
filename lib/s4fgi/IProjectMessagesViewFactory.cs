using System;

namespace s4fgi
{
    public interface IProjectMessagesViewFactory
    {
        IProjectMessagesView CreateView();
    }
}
