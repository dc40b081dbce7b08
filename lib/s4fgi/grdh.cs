using System;

namespace s4fgi
{
    public interface grdh
    {
        object nair();
        void naiq(object value);
        bool evui { get; set; }
    }
}
