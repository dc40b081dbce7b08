using System;

namespace s4fgi
{
    public interface IProgressView
    {
        void ShowProgress();
        void CloseProgress();
        int TotalCount { get; set; }
        int CompletedCount { get; set; }
    }
}
