using System;

namespace Licensing
{
    /// <summary>
    /// The delays a sound source's outputs start with: each output's delay in the project plus the global network's delay,
    /// kept in Values while the scope lives (IScopeFactory.CreateScope hands one out).
    /// </summary>
    internal class SourceViewer : IScope
    {
        private readonly GlobalNetwork network;
        private readonly ISoundProject project;
        private s4sin.IProcessorList<s4sin.ChangeableDelay> delays;

        public SourceViewer(GlobalNetwork network, ISoundProject project)
        {
            this.network = network;
            this.project = project;
            Values = new ThreadSafeDoubleList();
            network.Network.Changed += Update;
            project.Changed += OnProjectChanged;
            OnProjectChanged(SoundSourceNetwork.ChangeKind.None);
        }

        public ThreadSafeDoubleList Values { get; }

        public void Dispose()
        {
            network.Network.Changed -= Update;
            project.Changed -= OnProjectChanged;
            if (delays != null)
                delays.Changed -= Update;
        }

        /// <summary>
        /// The project can replace its delay list (on load), so the scope follows the one it holds now.
        /// </summary>
        private void OnProjectChanged(SoundSourceNetwork.ChangeKind kind)
        {
            if (delays != project.Layers)
            {
                if (delays != null)
                    delays.Changed -= Update;
                delays = project.Layers;
                delays.Changed += Update;
            }
            Update();
        }

        private void Update()
        {
            Values.CanStart();
            Values.Count = delays.Count;
            for (int i = 0; i < delays.Count; i++)
                Values[i] = delays[i].DelayTime + network.Network.Delay;
            Values.Pause();
        }
    }
}
