using System;

namespace s4fgi
{
    public interface grde
    {
        event Action wrki;
        event Action wrkj;
        event Action wrkk;
        event Action wrkl;
        void ikng();
        void iknh();
        void ikni();
        void iknj();
        void iknk();
        void iknl();
        bool jyud { get; set; }
        bool jyue { get; set; }
        bool jyuf { get; set; }
        bool jyug { get; set; }
        bool jyuh { get; set; }
        bool jyui { get; set; }
        bool jyuj { get; set; }
        bool jyuk { get; set; }
        bool jyul { get; set; }
        bool jyum { get; set; }
        bool jyuo { get; set; }
        bool jyun { get; set; }
        bool jyup { get; set; }
    }
}
