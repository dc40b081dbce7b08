using System;

namespace s4fgi
{
    public interface grew
    {
        event Action<string> pjiy;
        object cpvy(object value0, object value1);
        void cpvx(object value);
    }
}
