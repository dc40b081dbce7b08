using System;

namespace s4fgi
{
    public interface gret
    {
        grde apqt();
    }
}
