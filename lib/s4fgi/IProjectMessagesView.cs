using System;

namespace s4fgi
{
    public interface IProjectMessagesView
    {
        object ouuy { get; }
        System.Collections.Generic.IList<grcz> ouux { get; set; }
    }
}
