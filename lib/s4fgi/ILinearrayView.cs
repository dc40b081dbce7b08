using System;

namespace s4fgi
{
    public interface ILinearrayView
    {
        event Action StartupRequested;
        event Action UnlockRequested;
        void AddElementView(object value);
        void RemoveElementView(object value);
        void ListTopDown();
        void ListBottomUp();
        bool StartupEnabled { get; set; }
    }
}
