using System;

namespace s4fgi
{
    public interface OverlayView
    {
        event Action<ulong> qgee;
        event Action<ulong> qgef;
        void gceo(object value0, object value1);
        void gcep(object value);
        void gceq();
        void gces(object value0, object value1);
        void gcer(object value);
        object Position { get; set; }
        object uqkj { get; set; }
        object uqkk { get; set; }
        object uqkl { get; set; }
        object uqkm { get; set; }
        object uqkn { get; set; }
        object uqko { get; set; }
        object uqkf { get; set; }
        object uqkg { get; set; }
        object uqkh { get; set; }
    }
}
