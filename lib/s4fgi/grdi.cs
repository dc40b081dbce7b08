using System;

namespace s4fgi
{
    public interface grdi
    {
        event Action<int> peps;
        event Action pept;
        object eobs();
        object xjld { get; }
        object xjlb { get; set; }
        object xjlc { get; set; }
    }
}
