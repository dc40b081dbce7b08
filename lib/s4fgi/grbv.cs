using System;

namespace s4fgi
{
    public interface grbv
    {
        event Action pgee;
        object wltp();
        void wltn();
        void wlto();
    }
}
