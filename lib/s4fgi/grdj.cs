using System;

namespace s4fgi
{
    public interface grdj
    {
        event Action<string> abqt;
        void kowt(object value);
        void kowr();
        void kows(object value);
        void kowo(object value);
        void kowp(object value);
        void kowq(object value);
        object wpaq { get; set; }
        grcw wpau { get; set; }
        object wpas { get; set; }
        object wpat { get; set; }
        object wpav { get; set; }
        object wpaw { get; set; }
        object wpax { get; set; }
        object wpay { get; set; }
        object wpar { get; set; }
    }
}
