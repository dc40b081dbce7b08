using System;

namespace s4fgi
{
    public interface SteeringModel
    {
        event Action fhix;
        object aely { get; set; }
    }
}
