using System;

namespace s4fgi
{
    public interface ICopyFlagsView
    {
        event Action ApplyRequested;
        event Action SelectionChanged;
        event Action ResetRequested;
        event Action CloseRequested;
        void ShowReplaceOption();
        void HideReplaceOption();
        void ShowAttention();
        void HideAttention();
        void RefreshView();
        void CloseView();
        bool IsVisible { get; set; }
        bool CopyAttributeB { get; set; }
        bool CopyAttributeC { get; set; }
        bool CopyPositionX { get; set; }
        bool CopyPositionY { get; set; }
        bool IsSelected { get; set; }
        bool TloEnabled { get; set; }
        bool TltpEnabled { get; set; }
        bool TltqEnabled { get; set; }
        bool TltrEnabled { get; set; }
        bool TltsEnabled { get; set; }
        bool TlttEnabled { get; set; }
        bool TltuEnabled { get; set; }
    }
}
