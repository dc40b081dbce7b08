using System;

namespace s4fgi
{
    public interface grbr
    {
        event Action odfk;
        event Action odfj;
        void vnfm(object value);
        object vnfl();
        bool ddct { get; set; }
        bool ddcu { get; set; }
    }
}
