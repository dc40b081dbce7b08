using System;

namespace Licensing
{
    /// <summary>
    /// Keeps a copy of a scope's geometry and position in sync with the source scope.
    /// </summary>
    internal class ViewportSync : IScope2, IDisposable, IRefreshable2
    {
        /// <summary>
        /// The source scope.
        /// </summary>
        private IScope2 source;

        /// <summary>
        /// The synchronized position.
        /// </summary>
        private Paths.ViewBounds position;

        /// <summary>
        /// The cached line geometry.
        /// </summary>
        private Paths.PlaneWithCoordinateSystem lineGeometry;

        /// <summary>
        /// Flag: Synchronization disabled (true) or synchronization enabled (false).
        /// </summary>
        private bool isSuspended;

        /// <summary>
        /// Changed event for concurrency.
        /// </summary>
        private Action changed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewportSync"/> class.
        /// </summary>
        /// <param name="source">
        /// The source scope.
        /// </param>
        public ViewportSync(IScope2 source)
        {
            // The position is copied, while the line geometry is kept by reference so that
            // OnSourceChanged can detect replacement by identity.
            this.source = source;
            this.position = new Paths.ViewBounds(this.source.Position);
            this.lineGeometry = this.source.LineGeometry;

            // Subscribed at construction; Show and Hide detach and reattach these same two
            // handlers.
            this.source.Position.Changed += this.OnPositionChanged;
            this.source.Changed += this.OnSourceChanged;
        }

        /// <summary>
        /// Raises Changed only when the source holds a different geometry object. A geometry
        /// mutated in place is not detected.
        /// </summary>
        private void OnSourceChanged()
        {
            if (ReferenceEquals(this.lineGeometry, this.source.LineGeometry))
            {
                return;
            }

            this.lineGeometry = this.source.LineGeometry;
            this.changed?.Invoke();
        }

        private void OnPositionChanged()
        {
            this.position.Set(
                this.source.Position.Min,
                this.source.Position.Max);
        }

        #region Implementation of IScope2

        /// <inheritdoc />
        public Paths.PlaneWithCoordinateSystem LineGeometry =>
            this.lineGeometry;

        /// <inheritdoc />
        public Paths.AnchorFrame Position =>
            this.position;

        /// <summary>
        /// The value changed event.
        /// </summary>
        public event Action Changed
        {
            // Compare-and-swap loop, so concurrent subscriptions are never lost.
            add
            {
                Action activeAudienceArea = this.changed;
                Action tmp;
                do
                {
                    tmp = activeAudienceArea;
                    var value2 = (Action)Delegate.Combine(tmp, value);
                    activeAudienceArea = System.Threading.
                        Interlocked.
                        CompareExchange(ref this.changed, value2, tmp);
                }
                while (activeAudienceArea != tmp);
            }

            remove
            {
                Action activeAudienceArea = this.changed;
                Action tmp;
                do
                {
                    tmp = activeAudienceArea;
                    var value2 = (Action)Delegate.Remove(tmp, value);
                    activeAudienceArea = System.Threading.
                        Interlocked.
                        CompareExchange(ref this.changed, value2, tmp);
                } while (activeAudienceArea != tmp);
            }
        }
        #endregion

        #region Implementation of IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            this.Show();
        }
        #endregion
        #region Auto-Synchronization mechanism

        /// <inheritdoc />
        public void Show()
        {
            // Show suspends synchronization; repeat calls are ignored so handlers are never
            // removed twice.
            if (this.isSuspended)
            {
                return;
            }

            this.source.Position.Changed -= this.OnPositionChanged;
            this.source.Changed -= this.OnSourceChanged;
            this.isSuspended = true;
        }

        /// <inheritdoc />
        public void Hide()
        {
            // Catches up with any changes missed while suspended before listening again, so no
            // update is lost between the two steps.
            if (!this.isSuspended)
            {
                return;
            }

            this.OnPositionChanged();
            this.OnSourceChanged();

            // Enable the synchronization mechanism after we synchronized
            // whatever must be synchronized.
            this.source.Position.Changed += this.OnPositionChanged;
            this.source.Changed += this.OnSourceChanged;
            this.isSuspended = false;
        }
        #endregion
    }
}
