using System;

namespace s4fgi
{
    public interface grbz
    {
        object ouuy { get; }
        System.Collections.Generic.IList<grcz> ouux { get; set; }
    }
}
