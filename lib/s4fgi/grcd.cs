using System;

namespace s4fgi
{
    public interface grcd
    {
        grci vlth();
    }
}
