/*
 * Forwards IMouseHandles calls to a wrapped instance and raises its own MouseHandlesChanged event
 * from two sources. Changes reported by the wrapped mouse handles are passed on as they arrive.
 * GllConfigurationChanged on the given configuration is turned into a change with a null sender
 * and a -1 argument. Both routes end in RaiseMouseHandlesChanged, which reads the proxy's handler
 * field once. The configuration object is only subscribed to, never stored.
 */
namespace RemotingProxies;

using System;
using System.Collections.Generic;
using BRASATRA.SoundSources.DllInterfaceTypes;

public class MouseHandlesConfigProxy : System.MarshalByRefObject,
    IMouseHandles
{
    private readonly IMouseHandles mouseHandles;

    private MouseHandlesChangedEvent mouseHandlesChanged;

    public MouseHandlesConfigProxy(
        IMouseHandles mouseHandlesReference,
        IConfiguration configurationReference
        )
    {
        // Both arguments are checked before either subscription, so a null argument throws before
        // any handler is attached to the other object.
        if (mouseHandlesReference == null)
            throw new ArgumentNullException("mouseHandlesReference");

        if (configurationReference == null)
            throw new ArgumentNullException("configurationReference");

        mouseHandles = mouseHandlesReference;

        mouseHandles.MouseHandlesChanged += new
            MouseHandlesChangedEvent(this.OnMouseHandlesChanged);

        configurationReference.GllConfigurationChanged += new
            GllConfigurationChangedEvent(this.OnGllConfigurationChanged);
    }

    private
    void OnMouseHandlesChanged(object sender, MouseHandlesChangedEventArgs e)
    {
        RaiseMouseHandlesChanged(sender, e);
    }

    private
    void OnGllConfigurationChanged(object sender, GllConfigurationChangedEventArgs e)
    {
        // The configuration's sender and event data are dropped; subscribers get a null sender and
        // arguments built from -1 instead.
        RaiseMouseHandlesChanged(null, new MouseHandlesChangedEventArgs(-1));
    }

    private
    void RaiseMouseHandlesChanged(object sender, MouseHandlesChangedEventArgs e)
    {
        // One read of the field keeps a concurrent remove from leaving a null delegate to be
        // called after the check.
        MouseHandlesChangedEvent handler = mouseHandlesChanged;
        if (handler != null)
            handler(sender, e);
    }

    public int GetMouseHandleCount()
    {
        return mouseHandles.GetMouseHandleCount();
    }

    public MouseHandleProperties GetMouseHandleProperties(
        int index
        )
    {
        return mouseHandles.GetMouseHandleProperties(index);
    }

    public event MouseHandlesChangedEvent MouseHandlesChanged
    {
        add
        {
            MouseHandlesChangedEvent current = mouseHandlesChanged;
            MouseHandlesChangedEvent previous;

            do
            {
                previous = current;

                MouseHandlesChangedEvent combined =
                    (MouseHandlesChangedEvent)
                    System.Delegate.Combine(previous, value);

                // Stores the combined list only if the field is unchanged since it was read;
                // otherwise the loop repeats with the value CompareExchange returned.
                current = System.Threading.Interlocked.CompareExchange(
                    ref mouseHandlesChanged,
                    combined,
                    previous);
            } while (current != previous);
        }

        remove
        {
            MouseHandlesChangedEvent current = mouseHandlesChanged;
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
        // Index, properties and flag pass through as given; the proxy does no range check on the
        // index.
        return mouseHandles.SetMouseHandleProperties(index, properties, flag);
    }
}
