using System;

namespace s4fgi
{
    public interface grbx
    {
        void kapx(object value);
        void kapy(object value);
        void kapz();
        void kaqa();
    }
}
