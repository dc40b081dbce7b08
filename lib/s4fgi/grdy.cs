using System;

namespace s4fgi
{
    public interface grdy
    {
        event Action kaoc;
        event Action kaod;
        event Action kaoe;
        void lppv();
        void lppw();
        double ydkk { get; set; }
        object ydkl { get; set; }
        object ydkm { get; set; }
    }
}
