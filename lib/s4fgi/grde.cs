using System;

namespace s4fgi
{
    public interface grde
    {
        event Action wrki;
        event Action wrkj;
        event Action wrkk;
        event Action wrkl;
        object ikng();
        object iknh();
        object ikni();
        object iknj();
        void iknk();
        void iknl();
        object jyud { get; set; }
        object jyue { get; set; }
        object jyuf { get; set; }
        object jyug { get; set; }
        object jyuh { get; set; }
        object jyui { get; set; }
        object jyuj { get; set; }
        object jyuk { get; set; }
        object jyul { get; set; }
        object jyum { get; set; }
        object jyuo { get; set; }
        object jyun { get; set; }
        object jyup { get; set; }
    }
}
