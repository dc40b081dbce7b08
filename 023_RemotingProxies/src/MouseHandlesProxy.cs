/*
 * Forwards IMouseHandles calls to a non-null wrapped instance from an object marshaled by
 * reference. It re-raises the wrapped MouseHandlesChanged event, with its original sender and
 * arguments, to handlers attached on the proxy. The constructor subscribes OnMouseHandlesChanged
 * to the wrapped object, and subscribers here live in one delegate field that the accessors change
 * through compare-and-swap loops.
 */
namespace RemotingProxies;

using BRASATRA.SoundSources.DllInterfaceTypes;

public class MouseHandlesProxy : System.MarshalByRefObject,
    IMouseHandles
{
    private readonly IMouseHandles mouseHandles;

    private MouseHandlesChangedEvent mouseHandlesChanged;

    public MouseHandlesProxy(IMouseHandles reference)
    {
        // A null reference is rejected here, before the subscription below would otherwise fail
        // with a NullReferenceException.
        if (reference == null)
            throw new System.ArgumentNullException("reference");

        mouseHandles = reference;

        mouseHandles.MouseHandlesChanged += new
            MouseHandlesChangedEvent(this.OnMouseHandlesChanged);
    }

    public int GetMouseHandleCount()
    {
        return mouseHandles.GetMouseHandleCount();
    }

    public MouseHandleProperties GetMouseHandleProperties(
        int index
        )
    {
        // The index is not checked here; out-of-range handling is left to the wrapped
        // implementation.
        return mouseHandles.GetMouseHandleProperties(index);
    }

    public event MouseHandlesChangedEvent
    MouseHandlesChanged
    {
        add
        {
            MouseHandlesChangedEvent current =
                mouseHandlesChanged;

            MouseHandlesChangedEvent previous;

            do
            {
                previous = current;

                MouseHandlesChangedEvent combined =
                    (MouseHandlesChangedEvent)
                    System.Delegate.Combine(previous, value);

                // If another thread changed the list after it was read, the exchange fails and
                // returns that newer list, and the combine is repeated on it.
                current = System.Threading.Interlocked.CompareExchange(
                    ref mouseHandlesChanged,
                    combined,
                    previous);
            } while (current != previous);
        }

        remove
        {
            MouseHandlesChangedEvent current =
                mouseHandlesChanged;

            MouseHandlesChangedEvent previous;

            do
            {
                previous = current;

                MouseHandlesChangedEvent reduced =
                    (MouseHandlesChangedEvent)
                    System.Delegate.Remove(previous, value);

                current = System.Threading.Interlocked.CompareExchange(
                    ref mouseHandlesChanged,
                    reduced,
                    previous);
            } while (current != previous);
        }
    }

    public bool SetMouseHandleProperties(
        int index,
        MouseHandleProperties properties,
        bool flag
        )
    {
        return mouseHandles.SetMouseHandleProperties(index, properties, flag);
    }

    private
    void OnMouseHandlesChanged(object sender, MouseHandlesChangedEventArgs e)
    {
       // Taking a local copy means a handler removed at the same moment cannot turn the field null
       // between check and call.
       MouseHandlesChangedEvent handler =
           mouseHandlesChanged;

       if (handler != null)
           handler(sender, e);
    }
}
