/*
 * Builds one input channel per non-null layer of a sound project, each with a delay tied to that
 * layer and with empty gain and filter. The list is rebuilt when the project's column count
 * changes. A rebuild releases the old channels so their delays stop listening, swaps in the new
 * list under syncRoot, and then raises InputChannelsChanged.
 */
using System;
using System.Collections.Generic;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace Licensing
{
    class SignalNetwork : ISignalNetwork
    {
        private readonly ISoundProject project;
        private List<IInputChannel> inputChannels;
        private Action inputChannelsChanged;
        private readonly object syncRoot = new object();

        public SignalNetwork(ISoundProject project)
        {
            this.project = project;

            // The initial list is built before subscribing, so inputChannels is already set when a
            // settings change arrives.
            RebuildInputChannels();
            this.project.Settings.Changed += OnSettingsChanged;
        }

        private void OnSettingsChanged(SoundSourceMatrix.ChangeFlags flags)
        {
            if (flags.HasFlag(SoundSourceMatrix.ChangeFlags.ColumnCount))
            {
                RebuildInputChannels();
                inputChannelsChanged?.Invoke();
            }
        }

        private void RebuildInputChannels()
        {
            var channels = new List<IInputChannel>();
            var reoo = project.Layers.Count;
            for (var i = 0; i < reoo; i++)
            {
                var level = project.Layers[i];
                // The label comes from the input port at the same index. Null layers are skipped,
                // so a channel's position in the list can differ from its layer index.
                var name = project.Layers.InputPorts[i].Label;
                if (level != null)
                    channels.Add(new InputChannel(name, 0UL, new DelayChannel(level), new EmptyGain(), new EmptyFilter()));
            }

            lock (syncRoot)
            {
                if (inputChannels != null)
                {
                    foreach (var channel in inputChannels)
                    {
                        ((InputChannel)channel).Release();
                    }
                }

                inputChannels = channels;
            }
        }

        public IList<IInputChannel> InputChannels
        {
            get
            {
                lock (syncRoot)
                {
                    // The wrapper covers the list that is current at the time of the call. A later
                    // rebuild assigns a new list, so a wrapper held by a caller keeps showing the
                    // released channels.
                    return inputChannels.AsReadOnly();
                }
            }
        }

        public event Action InputChannelsChanged
        {
            add { inputChannelsChanged += value; }
            remove { inputChannelsChanged -= value; }
        }
    }
}
