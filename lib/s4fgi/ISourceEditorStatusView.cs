using System;

namespace s4fgi
{
    /// <summary>
    /// A source editor's status part: the model's name and the source's messages, shown while there are any.
    /// </summary>
    public interface ISourceEditorStatusView
    {
        void SetModelName(string name);
        void SetWarningControl(object warningControl);
        void ShowWarnings();
        void HideWarnings();
    }
}
