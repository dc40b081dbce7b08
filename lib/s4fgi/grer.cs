using System;

namespace s4fgi
{
    public interface grer
    {
        grby anep();
    }
}
