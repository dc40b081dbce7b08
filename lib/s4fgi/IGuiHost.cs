using System;

namespace s4fgi
{
    public interface IGuiHost
    {
    }
}
