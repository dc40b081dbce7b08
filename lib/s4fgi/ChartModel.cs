using System;

namespace s4fgi
{
    public interface ChartModel
    {
        event Action gxpn;
        object dooj { get; set; }
    }
}
