using System;

namespace s4fgi
{
    public interface grdl
    {
        void kchv(object value);
        object kchx();
    }
}
