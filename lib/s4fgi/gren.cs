using System;

namespace s4fgi
{
    public interface gren
    {
        grca vyon();
    }
}
