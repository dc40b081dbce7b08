using System;

namespace s4fgi
{
    public interface SelectionView
    {
        event Action hsru;
        object sdoc();
        bool tvre { get; set; }
    }
}
