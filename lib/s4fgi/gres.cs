using System;

namespace s4fgi
{
    public interface gres
    {
        grcb usdo();
    }
}
