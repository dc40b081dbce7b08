using System;

namespace s4fgi
{
    public interface grer
    {
        IManageSystemDefinitionsView anep();
    }
}
