/*
 * Mirrors a wrapped IGain through a by-reference proxy: Available and Value are read and written
 * on the wrapped instance at each call, and its ValueChanged event is re-raised to this proxy's
 * own subscribers. When the wrapped object is a MarshalByRefObject, a LeaseSponsor built from it
 * and this proxy is held in a field.
 */
namespace RemotingProxies;

using System;
using System.Collections.Generic;
using System.Threading;
using BRASATRA.SoundSources.DllInterfaceTypes;

class GainProxy : System.MarshalByRefObject,
    IGain
{
    private readonly IGain gain;

    private LeaseSponsor sponsor;

    private System.Action valueChanged;

    public GainProxy(IGain reference)
    {
        if (reference is System.MarshalByRefObject)
            sponsor = new LeaseSponsor(
                (System.MarshalByRefObject)reference,
                this);

        gain = reference;

        // Subscribed once during construction, so proxy handlers see every later change raised by
        // the wrapped gain.
        gain.ValueChanged +=
            new System.Action(this.OnValueChanged);
    }

    private
    void OnValueChanged()
    {
        System.Action handler = valueChanged;

        if (handler != null)
            handler();
    }

    public bool Available
    {
        get
        {
            return gain.Available;
        }
    }

    public double Value
    {
        get
        {
            return gain.Value;
        }

        set
        {
            gain.Value = value;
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

                // Delegate.Remove returns the list unchanged when the handler is not in it, so
                // removing an unknown handler has no effect and the loop ends after one pass.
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
