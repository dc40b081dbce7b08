using System;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Runs work on the UI thread.
    /// </summary>
    public interface IUiThreadDispatcher
    {
        void RunOnUiThread(Action action);
    }
}
