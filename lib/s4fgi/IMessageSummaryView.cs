using System;

namespace s4fgi
{
    public interface IMessageSummaryView
    {
        event Action ListRequested;
        void SetErrorCount(object value);
        void SetWarningCount(object value);
        void SetInfoCount(object value);
        void SetSuccessCount(object value);
        object View { get; }
    }
}
