using System;

namespace s4fgi
{
    public interface SteeringModel
    {
        event Action GainChanged;
        double Gain { get; set; }
    }
}
