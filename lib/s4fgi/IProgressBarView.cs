using System;

namespace s4fgi
{
    public interface IProgressBarView
    {
        void HideProgress();
        void ShowProgress();
        void UpdateProgress(object value0, object value1, object value2, object value3);
    }
}
