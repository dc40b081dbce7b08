/*
 * Forwards IDelay's Available and Value to a wrapped instance and re-raises its ValueChanged
 * notifications to handlers attached on this by-reference proxy. When the wrapped object is itself
 * a MarshalByRefObject, the constructor also creates a LeaseSponsor from that object and this
 * proxy and keeps it in a field.
 */
namespace RemotingProxies;

using System;
using System.Collections.Generic;
using System.Threading;
using BRASATRA.SoundSources.DllInterfaceTypes;

class DelayProxy : System.MarshalByRefObject,
    IDelay
{
    private readonly IDelay delay;

    private LeaseSponsor sponsor;

    private System.Action valueChanged;

    public DelayProxy(IDelay reference)
    {
        // References that are not MarshalByRefObject get no sponsor, and the field stays null.
        if (reference is System.MarshalByRefObject)
            sponsor = new LeaseSponsor(
                (System.MarshalByRefObject)reference,
                this);

        delay = reference;

        // A null reference makes this line throw NullReferenceException; by then the sponsor step
        // has already run and created nothing.
        delay.ValueChanged +=
            new System.Action(this.OnValueChanged);
    }

    private
    void OnValueChanged()
    {
        // Reading the field once means a handler removed concurrently cannot leave a null delegate
        // to be called.
        System.Action handler = valueChanged;

        if (handler != null)
            handler();
    }

    public bool Available
    {
        get
        {
            return delay.Available;
        }
    }

    public double Value
    {
        get
        {
            return delay.Value;
        }

        set
        {
            delay.Value = value;
        }
    }

    public event System.Action ValueChanged
    {
        add
        {
            System.Action current = valueChanged;
            System.Action previous;

            do
            {
                previous = current;

                System.Action combined =
                    (System.Action)
                    System.Delegate.Combine(previous, value);

                // The swap succeeds only when no other thread changed the list since it was read;
                // otherwise the loop retries with the value returned.
                current = System.Threading.Interlocked.CompareExchange(
                    ref valueChanged,
                    combined,
                    previous);
            } while (current != previous);
        }

        remove
        {
            System.Action current = valueChanged;
            System.Action previous;

            do
            {
                previous = current;

                System.Action reduced =
                    (System.Action)
                    System.Delegate.Remove(previous, value);

                current = System.Threading.Interlocked.CompareExchange(
                    ref valueChanged,
                    reduced,
                    previous);
            } while (current != previous);
        }
    }
}
