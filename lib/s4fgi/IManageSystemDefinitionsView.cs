using System;

namespace s4fgi
{
    public interface IManageSystemDefinitionsView
    {
        event Action ewxd;
        event Action ewxc;
        event Action ewxe;
        void rxap(object value);
        void rxaq(object value);
        void rxar(object value);
        void rxau();
        void rxas();
        void rxav();
        void rxat();
        object ublb { get; }
    }
}
