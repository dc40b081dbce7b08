using System;

namespace s4fgi
{
    public interface RendererView
    {
        void spwq(object value);
        object spwr();
        void spwm();
        void spwn();
        void spwp(object value0, object value1, object value2, object value3);
        void spwo(object value);
        int dvuq { get; }
    }
}
