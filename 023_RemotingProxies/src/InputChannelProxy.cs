/*
 * Wraps an IInputChannel and builds DelayProxy, FilterProxy and GainProxy objects for its Delay,
 * Filter and Gain once, in the constructor. The getters then hand back those same proxies, while
 * Name and SoundSourceInputId are read from the wrapped channel on each call. Every LeaseSponsor
 * created here is kept in one list.
 */
namespace RemotingProxies;

using System;
using System.Collections.Generic;
using BRASATRA.SoundSources.DllInterfaceTypes;

class InputChannelProxy : System.MarshalByRefObject,
    IInputChannel
{
    private readonly IInputChannel inputChannel;

    private readonly DelayProxy delay;

    private readonly FilterProxy filter;

    private readonly GainProxy gain;

    private readonly List<LeaseSponsor> sponsors =
        new List<LeaseSponsor>();

    public InputChannelProxy(IInputChannel reference)
    {
        if (reference is System.MarshalByRefObject)
            sponsors.Add(new LeaseSponsor(
                (System.MarshalByRefObject)reference,
                this));

        inputChannel = reference;

        // The sub-objects are read only here, so later replacements on the wrapped channel are not
        // seen. A null Delay, Filter or Gain makes the matching proxy constructor throw.
        delay = new DelayProxy(inputChannel.Delay);
        sponsors.Add(new LeaseSponsor(delay, this));

        filter = new FilterProxy(inputChannel.Filter);
        sponsors.Add(new LeaseSponsor(filter, this));

        gain = new GainProxy(inputChannel.Gain);
        sponsors.Add(new LeaseSponsor(gain, this));
    }

    public IDelay Delay
    {
        get
        {
            return delay;
        }
    }

    public IFilter Filter
    {
        get
        {
            return filter;
        }
    }

    public IGain Gain
    {
        get
        {
            return gain;
        }
    }

    public string Name
    {
        get
        {
            return inputChannel.Name;
        }
    }

    public ulong
    SoundSourceInputId
    {
        get
        {
            return inputChannel.SoundSourceInputId;
        }
    }
}
