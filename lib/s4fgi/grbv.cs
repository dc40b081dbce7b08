using System;

namespace s4fgi
{
    public interface grbv
    {
        event Action pgee;
        System.Collections.Generic.IEnumerable<object> wltp();
        void wltn();
        void wlto();
    }
}
