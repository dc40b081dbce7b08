using System;

namespace s4fgi
{
    public interface RendererView
    {
        void SetView(object value);
        object GetView();
        void ShowRuler();
        void HideRuler();
        void SetWorldBounds(object value0, object value1, object value2, object value3);
        void SetUnitPerMetre(object value);
        int ShownRulerWidth { get; }
    }
}
