/*
 * Wraps an IAutoSplay in a by-reference remoting object and re-raises its AutoSplayRequested event
 * to handlers attached on the proxy. The constructor subscribes to the wrapped instance once, and
 * each raise there reaches OnAutoSplayRequested. That method invokes the proxy's own handler list,
 * which is kept in one delegate field and changed only through lock-free compare-and-swap loops.
 */
namespace RemotingProxies;

using BRASATRA.SoundSources.DllInterfaceTypes;

public class AutoSplayProxy : System.MarshalByRefObject,
    IAutoSplay
{
    private IAutoSplay autoSplay;

    private AutoSplayRequestedEvent autoSplayRequested;

    public AutoSplayProxy(IAutoSplay reference)
    {
        this.autoSplay = reference;
        this.autoSplay.AutoSplayRequested +=
            new AutoSplayRequestedEvent(this.OnAutoSplayRequested);
    }

    public event AutoSplayRequestedEvent AutoSplayRequested
    {
        add
        {
            AutoSplayRequestedEvent current =
                this.autoSplayRequested;

            AutoSplayRequestedEvent previous;

            do
            {
                previous = current;

                AutoSplayRequestedEvent combined =
                    (AutoSplayRequestedEvent)
                    System.Delegate.Combine(previous, value);

                // CompareExchange stores the combined delegate only if the field still holds
                // previous, and returns what it found. A different result means another thread got
                // in first, so the loop rebuilds from that value.
                current = System.Threading.Interlocked.CompareExchange(
                    ref this.autoSplayRequested,
                    combined,
                    previous);
            } while (current != previous);
        }

        remove
        {
            AutoSplayRequestedEvent current =
                this.autoSplayRequested;

            AutoSplayRequestedEvent previous;

            do
            {
                previous = current;

                AutoSplayRequestedEvent reduced =
                    (AutoSplayRequestedEvent)
                    System.Delegate.Remove(previous, value);

                current = System.Threading.Interlocked.CompareExchange(
                    ref this.autoSplayRequested,
                    reduced,
                    previous);
            } while (current != previous);
        }
    }

    private void OnAutoSplayRequested()
    {
        // The local copy keeps a concurrent remove from nulling the field between the check and
        // the call.
        AutoSplayRequestedEvent handler = this.autoSplayRequested;

        if (handler != null)
            handler();
    }
}
