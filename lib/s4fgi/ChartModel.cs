using System;

namespace s4fgi
{
    public interface ChartModel
    {
        event Action gxpn;
        bool dooj { get; set; }
    }
}
