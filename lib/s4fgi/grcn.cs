using System;

namespace s4fgi
{
    public interface grcn
    {
        object xxbo();
    }
}
