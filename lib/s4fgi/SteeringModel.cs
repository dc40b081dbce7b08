using System;

namespace s4fgi
{
    public interface SteeringModel
    {
        event Action fhix;
        double aely { get; set; }
    }
}
