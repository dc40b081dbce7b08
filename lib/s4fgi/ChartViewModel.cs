using System;

namespace s4fgi
{
    public interface ChartViewModel
    {
        event Action omci;
        event Action omcj;
        void yqqi();
        void yqqh();
        object eggu { get; set; }
        object eggv { get; set; }
        object eggw { get; set; }
        object eggx { get; set; }
        object eggy { get; set; }
        object eghb { get; set; }
        object eghc { get; set; }
        object eghd { get; set; }
        object eghe { get; set; }
        object eggz { get; set; }
        bool egha { get; set; }
    }
}
