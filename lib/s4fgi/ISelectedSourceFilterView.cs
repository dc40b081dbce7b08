using System;

namespace s4fgi
{
    public interface ISelectedSourceFilterView
    {
        object GetView();
        void SetContent(object value);
        bool IsEmpty { get; set; }
    }
}
