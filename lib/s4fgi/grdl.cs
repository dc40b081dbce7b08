using System;

namespace s4fgi
{
    public interface grdl
    {
        object kchv(object value);
        object kchx();
    }
}
