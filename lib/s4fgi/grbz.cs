using System;

namespace s4fgi
{
    public interface grbz
    {
        object ouuy { get; }
        object ouux { get; set; }
    }
}
