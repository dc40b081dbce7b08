using System;

namespace s4fgi
{
    public interface gren
    {
        IMessageSummaryView vyon();
    }
}
