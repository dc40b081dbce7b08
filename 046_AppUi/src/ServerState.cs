/*
 * Tracks whether querying the local server has failed, and raises StateChanged when the fault flag
 * flips or when the server reports changed content. It subscribes to ContentChanged in its
 * constructor and unsubscribes only in Dispose. Content changes do not reset the fault flag.
 */
using S4.Core;
using s4sy;
using System;
using ArgumentGuard = Geometry.ArgumentGuard;

namespace App.Ui
{
  public class ServerState : ILocalServerState, IDisposable
  {
    private readonly ILocalServer server;

    private bool isFaulted;

    public ServerState(ILocalServer server)
    {
      ArgumentGuard.ThrowIfNullNamed(server, "server");
      this.server = server;
      this.server.ContentChanged += OnServerChanged;
    }

    public bool IsFaulted
    {
      get => isFaulted;
      set
      {
        if (isFaulted == value) return;
        isFaulted = value;
        EventRaiser.Raise(StateChanged);
      }
    }

    public event Action StateChanged;

    public void Dispose()
    {
      server.ContentChanged -= OnServerChanged;
    }

    private void OnServerChanged() => EventRaiser.Raise(StateChanged);
  }
}
