using System;

namespace s4fgi
{
    public interface IInputView
    {
        event Action<string> SelectionEdited;
        void SetChoices(object value);
        object GetSelected();
        void ShowSelected(object value);
        void ShowNoChoices();
        void ClearContent();
        void AddContent(object value);
    }
}
