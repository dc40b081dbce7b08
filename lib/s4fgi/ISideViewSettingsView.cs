using System;

namespace s4fgi
{
    public interface ISideViewSettingsView
    {
        event Action odfk;
        event Action odfj;
        void vnfm(object value);
        object vnfl();
        bool ddct { get; set; }
        bool ddcu { get; set; }
    }
}
