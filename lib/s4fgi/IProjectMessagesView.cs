using System;

namespace s4fgi
{
    public interface IProjectMessagesView
    {
        object ViewHost { get; }
        System.Collections.Generic.IList<MessageLine> Messages { get; set; }
    }
}
