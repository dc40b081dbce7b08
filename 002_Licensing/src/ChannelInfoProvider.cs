/*
 * Keeps one channel entry per input port of the sound source's parent processor. The list is
 * rebuilt whenever the subscription opened on the source reports Connected, and the constructor
 * builds it once right away, so ChannelInfos is filled before any event arrives. Each rebuild
 * replaces the list and then raises ChannelInfosChanged. Dispose only detaches the rebuild
 * handler.
 */
namespace Licensing
{
  using System;
  using System.Collections.Generic;
  using System.Threading;

  using BRASATRA.Plugin.VirtualDSP.OutputFilters;
  using ProcessorArrays;
  using global::Geometry;
  using System.Collections.Concurrent;

  internal class ChannelInfoProvider : IOutputChannelsAccess, IDisposable
  {
    private readonly ISoundSourceItem soundSource;
    private readonly ISubscription2 inputsChangeObserver;
    private List<IChannel> channels;
    private Action channelInfosChanged;

    public ChannelInfoProvider(ISoundSourceItem soundSource, IOpener inputsChangeObserverFactory)
    {
      Validation.ArgumentGuard.ThrowIfNullNamed(soundSource, "soundSource");
      Validation.ArgumentGuard.ThrowIfNullNamed(inputsChangeObserverFactory, "soundSourceProcessorInputsChangeObserverFactory");
      this.soundSource = soundSource;
      inputsChangeObserver = inputsChangeObserverFactory.Open(soundSource);
      inputsChangeObserver.Connected += new Action(this.UpdateChannels);
      this.UpdateChannels();
    }

    public void Dispose()
    {
      // Removing a fresh delegate works because delegate removal compares target and method, not
      // the delegate instance.
      inputsChangeObserver.Connected -= new Action(this.UpdateChannels);
    }

    public event Action ChannelInfosChanged
    {
      add
      {
        // Adds the handler without a lock. The combined delegate is stored only if the field still
        // holds the value read; otherwise the loop retries with the newer value.
        Action action = channelInfosChanged;
        Action a;
        do
        {
          a = action;
          Action value3 = (Action)Delegate.Combine(a, value);
          action = Interlocked.CompareExchange(ref channelInfosChanged, value3, a);
        }
        while ((object)action != (object)a);
      }
      remove
      {
        Action action = channelInfosChanged;
        Action a;
        do
        {
          a = action;
          Action value3 = (Action)Delegate.Remove(a, value);
          action = Interlocked.CompareExchange(ref channelInfosChanged, value3, a);
        }
        while ((object)action != (object)a);
      }
    }

    public IReadOnlyList<IChannel> ChannelInfos
    {
      get
      {
        return channels;
      }
    }

    private void UpdateChannels()
    {
      // A new list is assigned rather than the old one cleared, so a list handed out earlier by
      // ChannelInfos keeps its contents.
      channels = new List<IChannel>();
      foreach (Input s in ((IProcessor)soundSource.Parent).InputPorts)
      {
        // The port's start index becomes BoxIndex and its end index becomes InputIndex.
        channels.Add(new ChannelInfo(soundSource.Parent.GetStartIndex(s), soundSource.Parent.GetEndIndex(s)));
      }
      EventRunner.EventRaiser.Raise(channelInfosChanged);
    }

    private class ChannelInfo : IChannel
    {
      private readonly int inputIndex;

      private readonly int boxIndex;

      public ChannelInfo(int boxIndex, int inputIndex)
      {
        this.boxIndex = boxIndex;
        this.inputIndex = inputIndex;
      }

      public int InputIndex
      {
        get
        {
          return inputIndex;
        }
      }

      public int BoxIndex
      {
        get
        {
          return boxIndex;
        }
      }
    }
  }
}
