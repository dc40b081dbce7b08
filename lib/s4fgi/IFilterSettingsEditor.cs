using System;

namespace s4fgi
{
    public interface IFilterSettingsEditor
    {
        event Action SelectionChanged;
        void SetItems(object value);
        object GetView();
        string Caption { get; set; }
        int SelectedIndex { get; set; }
    }
}
