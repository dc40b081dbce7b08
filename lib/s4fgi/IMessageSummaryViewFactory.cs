using System;

namespace s4fgi
{
    public interface IMessageSummaryViewFactory
    {
        IMessageSummaryView CreateView();
    }
}
