using System;

namespace s4fgi
{
    public interface SelectionView
    {
        event Action hsru;
        System.Collections.Generic.IEnumerable<object> sdoc();
        bool tvre { get; set; }
    }
}
