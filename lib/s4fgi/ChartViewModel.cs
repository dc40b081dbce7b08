using System;

namespace s4fgi
{
    public interface ChartViewModel
    {
        event Action omci;
        event Action omcj;
        void yqqi();
        void yqqh();
        System.Collections.Generic.List<string> eggu { get; set; }
        int eggv { get; set; }
        int eggw { get; set; }
        object eggx { get; set; }
        System.Collections.Generic.IList<ulong> eggy { get; set; }
        AutoSplayStrategy eghb { get; set; }
        bool eghc { get; set; }
        bool eghd { get; set; }
        bool eghe { get; set; }
        bool eggz { get; set; }
        bool egha { get; set; }
    }
}
