using System;

namespace s4fgi
{
    public interface ISubArrayEditorView
    {
        event Action<string> abqt;
        void kowt(object value);
        void kowr();
        void kows(object value);
        void kowo(object value);
        void kowp(object value);
        void kowq(object value);
        string wpaq { get; set; }
        grcw wpau { get; set; }
        S4.Core.Point3D wpas { get; set; }
        double wpat { get; set; }
        int wpav { get; set; }
        double wpaw { get; set; }
        double wpax { get; set; }
        double wpay { get; set; }
        int wpar { get; set; }
    }
}
