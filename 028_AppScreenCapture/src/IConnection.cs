/*
 * Connection contract: open, close, a readiness flag and a state-change event.
 */
namespace App.ScreenCapture;

using System;

public interface IConnection {

    void Open();

    void Close();

    event Action StateChanged;

    bool IsReady { get; }
}
