/*
 * Exposes a wrapped IFilter through a by-reference proxy: it forwards Available, relays
 * ValuesChanged to handlers attached here, and copies filter values in both directions. Reading or
 * writing Values wraps every element in a new FilterValueSerializable, so neither side receives
 * the other's original value objects. A LeaseSponsor is kept when the wrapped filter is a
 * MarshalByRefObject.
 */
namespace RemotingProxies;

using System;
using System.Collections.Generic;
using System.Threading;
using BRASATRA.SoundSources.DllInterfaceTypes;
using BRASATRA.Focus.AppDomain.Proxy;

class FilterProxy : System.MarshalByRefObject,
    IFilter
{
    private readonly IFilter filter;

    private LeaseSponsor sponsor;

    private System.Action valuesChanged;

    public FilterProxy(IFilter reference)
    {
        if (reference is System.MarshalByRefObject)
            sponsor = new LeaseSponsor(
                (System.MarshalByRefObject)reference,
                this);

        filter = reference;

        filter.ValuesChanged +=
            new System.Action(this.OnValuesChanged);
    }

    private
    void OnValuesChanged()
    {
        // The local copy guards against a concurrent remove emptying the field between the null
        // check and the call.
        System.Action handler = valuesChanged;

        if (handler != null)
            handler();
    }

    public bool Available
    {
        get
        {
            return filter.Available;
        }
    }

    public IList<IFilterValue> Values
    {
        get
        {
            // Each read builds a fresh list in the source order. Changing that list does not
            // change the filter, and an empty source gives an empty list.
            List<IFilterValue> values =
                new List<IFilterValue>();

            foreach (IFilterValue filterValue in filter.Values)
            {
                values.Add(new FilterValueSerializable(filterValue));
            }

            return values;
        }

        set
        {
            // A null value throws in the foreach before the wrapped filter is touched; otherwise
            // the wrapped setter receives a new list, never the caller's.
            List<IFilterValue> values =
                new List<IFilterValue>();

            foreach (IFilterValue filterValue in value)
            {
                values.Add(new FilterValueSerializable(filterValue));
            }

            filter.Values = values;
        }
    }

    public event System.Action ValuesChanged
    {
        add
        {
            System.Action current = valuesChanged;
            System.Action previous;

            do
            {
                previous = current;

                System.Action combined =
                    (System.Action)
                    System.Delegate.Combine(previous, value);

                current = System.Threading.Interlocked.CompareExchange(
                    ref valuesChanged,
                    combined,
                    previous);
            } while (current != previous);
        }

        remove
        {
            System.Action current = valuesChanged;
            System.Action previous;

            do
            {
                previous = current;

                System.Action reduced =
                    (System.Action)
                    System.Delegate.Remove(previous, value);

                current = System.Threading.Interlocked.CompareExchange(
                    ref valuesChanged,
                    reduced,
                    previous);
            } while (current != previous);
        }
    }
}
