using System;

namespace s4fgi
{
    public interface IProgressView
    {
        void lwdy();
        void lwdz();
        int conv { get; set; }
        int conw { get; set; }
    }
}
