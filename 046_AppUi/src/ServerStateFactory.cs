/*
 * Creates a new ServerState for the one local server given at construction. Each state has its own
 * fault flag and stays subscribed to the server until it is disposed.
 */
using s4sy;
namespace App.Ui
{
  public class ServerStateFactory : ILocalServerStateFactory
  {
    private readonly ILocalServer localServer;

    public ServerStateFactory(ILocalServer localServer)
    {
      this.localServer = localServer;
    }

    public ILocalServerState CreateLocalServerState()
    {
      return new ServerState(localServer);
    }
  }
}
