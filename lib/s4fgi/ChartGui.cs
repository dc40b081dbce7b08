using System;

namespace s4fgi
{
    public interface ChartGui
    {
        void SetChart(object value);
        void SetPrimaryToolbar(object value);
        void SetSecondaryToolbar(object value);
        void SetProgressView(object value);
        object GetView();
    }
}
