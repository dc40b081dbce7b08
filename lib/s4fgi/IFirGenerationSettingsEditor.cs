using System;

namespace s4fgi
{
    public interface IFirGenerationSettingsEditor
    {
        event Action Accepted;
        event Action Cancelled;
        void SetGainField(object value);
        void SetNormalizeBox(object value);
        void ShowEditor();
        void CloseEditor();
    }
}
