using System;

namespace s4fgi
{
    public interface IProjectMessagesView
    {
        object ouuy { get; }
        System.Collections.Generic.IList<MessageLine> ouux { get; set; }
    }
}
