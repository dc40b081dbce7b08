/*
 * A shared, settable fault flag for the local server, with a change event.
 */
using System;

namespace App.Ui
{
    public interface ILocalServerState : IDisposable
    {
        event Action StateChanged;

        bool IsFaulted { get; set; }
    }
}
