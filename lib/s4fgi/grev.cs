using System;

namespace s4fgi
{
    public interface grev
    {
        grdj yhkt();
    }
}
