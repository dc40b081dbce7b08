/*
 * Listens to the project that owns a sound source and turns each project change into a Connected
 * notification followed by a Disconnected one. The constructor subscribes at once. When the source
 * reports disposal, the handler is moved from the previous project to whatever item.Parent returns
 * at that moment. Dispose detaches both handlers, and until it is called the project's event keeps
 * a reference to this object.
 */
using System;
using Licensing;

namespace AudioCoverage
{
    internal class SoundSourceSubscription : ISubscription2, IDisposable
    {
        private readonly ISoundSourceItem item;
        private IAudioProject project;

        public SoundSourceSubscription(ISoundSourceItem soundSource)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(soundSource, nameof(soundSource));
            item = soundSource;
            project = item.Parent;
            Subscribe();
            item.Disposed += OnSourceDisposed;
        }

        public void Dispose()
        {
            item.Disposed -= OnSourceDisposed;
            Unsubscribe();
        }

        public event Action Connected;

        public event Action Disconnected;

        private void OnProjectChanged()
        {
            EventRunner.EventRaiser.Raise(Connected);
            EventRunner.EventRaiser.Raise(Disconnected);
        }

        private void OnSourceDisposed()
        {
            Unsubscribe();
            project = item.Parent;
            Subscribe();
        }

        private void Subscribe()
        {
            project.ProjectChanged += OnProjectChanged;
        }

        private void Unsubscribe()
        {
            project.ProjectChanged -= OnProjectChanged;
        }
    }
}
