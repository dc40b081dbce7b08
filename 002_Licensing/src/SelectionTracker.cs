/*
 * Keeps a document's selection state: a current zone id with an isSelected flag, plus a list of
 * additionally selected zone ids. The constructor subscribes to the document's ZoneChanged, and
 * showInFront routes each zone addition or removal either to ZonesForFront, which also moves the
 * current id to the first remaining zone, or to ZonesForBack, which leaves the current id in
 * place. Changes to the current id or the flag raise Changed, and changes to the id list raise
 * Cleared; when both happen in one update, Changed comes first.
 */
using System;

namespace Licensing
{
    /// <summary>
    /// Tracks the current zone and the additionally selected zones of a document.
    /// </summary>
    internal class SelectionTracker
    {
        /// <summary>
        /// Supplies the zone list (Receivers) and the ZoneChanged events; Receivers[0] is the zone
        /// ZonesForFront makes current.
        /// </summary>
        private readonly IDocumentState zones;

        /// <summary>
        /// Specifies whether the first zone becomes the current zone automatically.
        /// </summary>
        private readonly bool showInFront;

        /// <summary>
        /// Holds the id of the current zone.
        /// </summary>
        private UInt64 currentId;

        /// <summary>
        /// changed backs Changed, raised for the current id and isSelected; cleared backs Cleared,
        /// raised for the selectedIds list.
        /// </summary>
        private Action changed;
        private Action cleared;

        /// <summary>
        /// Holds the ids of the additionally selected zones.
        /// </summary>
        private readonly System.Collections.Generic.List<UInt64> selectedIds = new System.Collections.Generic.List<UInt64>();

        /// <summary>
        /// Holds the state.
        /// </summary>
        private bool isSelected = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionTracker"/> class.
        /// </summary>
        /// <param name="zones">The zones.</param>
        /// <param name="showInFront">if set to <c>true</c> [show in front].</param>
        internal SelectionTracker(IDocumentState zones, bool showInFront)
        {
            this.zones = zones;
            // The two-argument OnZonesChanged overload matches the event, so every zone addition
            // or removal in the document runs through it from here on.
            this.zones.ZoneChanged += this.OnZonesChanged;
            this.showInFront = showInFront;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        internal bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                // Unlike CurrentId, this setter raises Changed even when the value stays the same.
                this.isSelected = value;
                this.OnZonesChanged();
            }
        }

        /// <summary>
        /// Gets or sets the zone id.
        /// </summary>
        /// <value>The zone id.</value>
        internal ulong CurrentId
        {
            get
            {
                return this.currentId;
            }

            set
            {
                // Raises Changed only on a real change; isSelected is left as it is.
                if (this.currentId != value)
                {
                    this.currentId = value;
                    this.OnZonesChanged();
                }
            }
        }

        /// <summary>
        /// Returns a read-only wrapper over the live list, so callers see later changes but cannot
        /// edit it.
        /// </summary>
        internal System.Collections.ObjectModel.ReadOnlyCollection<UInt64> SelectedIds { get { return this.selectedIds.AsReadOnly(); } }

        private event Action ChangedInternal
        {
            add
            {
                // Lock-free subscribe: combine with a snapshot and retry until no other thread
                // replaced the delegate in between.
                var handler = this.changed;
                Action assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (Action)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.changed, newHandler, assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                var handler = this.changed;
                Action assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (Action)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.changed, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// The public Changed and Cleared events only forward to the private events that hold the
        /// retry logic.
        /// </summary>
        internal event Action Changed { add { this.ChangedInternal += value; } remove { this.ChangedInternal -= value; } }

        private event Action ClearedInternal
        {
            add
            {
                var handler = this.cleared;
                Action assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (Action)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.cleared, newHandler, assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                var handler = this.cleared;
                Action assumed;
                do
                {
                    assumed = handler;
                    var newHandler = (Action)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.cleared, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        internal event Action Cleared { add { this.ClearedInternal += value; } remove { this.ClearedInternal -= value; } }

        /// <summary>
        /// Called when [zones changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="ChangeStatus" /> instance containing the event data.</param>
        private void OnZonesChanged(object sender, ChangeStatus eventArgs)
        {
            // The showInFront flag fixed at construction chooses the strategy for every zone
            // event.
            if (this.showInFront)
            {
                this.ZonesForFront(sender, eventArgs);
                return;
            }

            this.ZonesForBack(sender, eventArgs);
        }

        /// <summary>
        /// Called when [zones changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="ChangeStatus" /> instance containing the event data.</param>
        private void ZonesForBack(object sender, ChangeStatus eventArgs)
        {
            // The flags collect what changed, so each event is raised at most once and only after
            // all state is updated.
            bool isSelectedChanged = false;
            bool handleChanged = false;
            bool otherChanged = false;
            // With no zones left, isSelected returns to true and the extra selection empties;
            // Changed fires only if the flag was false, Cleared only if the list held ids.
            if (this.zones.Receivers.Count == 0)
            {
                isSelectedChanged = this.isSelected == false;
                this.isSelected = true;

                otherChanged = this.selectedIds.Count > 0;                
                this.selectedIds.Clear();
            }
            else if (!eventArgs.IsAdded)
            {
                // Additions change nothing in this variant. When the removed zone was current,
                // only isSelected goes back to true; currentId keeps the removed id.
                if (this.currentId == eventArgs.Point.Store.Value)
                {
                    isSelectedChanged = this.isSelected == false;
                    this.isSelected = true;   
                }

                if (this.selectedIds.Contains(eventArgs.Point.Store.Value))
                {
                    otherChanged = true;
                    this.selectedIds.Remove(eventArgs.Point.Store.Value);
                }

                // notAllRemoved becomes true when any remaining zone is missing from selectedIds.
                // Receivers is non-empty here because the zero case was handled above.
                var notAllRemoved = false;
                for (var zoneIndex = 0; zoneIndex < this.zones.Receivers.Count; zoneIndex++)
                {
                    if (!this.selectedIds.Contains(this.zones.Receivers[zoneIndex].Store.Value))
                    {
                        notAllRemoved = true;
                    }
                }

                // If every remaining zone is additionally selected, the first one leaves the list.
                // Example: zones A and B with selectedIds {A, B} gives notAllRemoved false, so A
                // is removed and {B} remains.
                if (!notAllRemoved && this.selectedIds.Contains(this.zones.Receivers[0].Store.Value))
                {
                    otherChanged = true;
                    this.selectedIds.Remove(this.zones.Receivers[0].Store.Value);
                }
            }

            // Changed is raised before Cleared, so its listeners run while Cleared's have not yet
            // been told of the list change.
            if (isSelectedChanged || handleChanged)
            {
                this.OnZonesChanged();
            }

            if (otherChanged)
            {
                this.OnHandleChanged();
            }
        }

        /// <summary>
        /// Called when [zones changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="ChangeStatus" /> instance containing the event data.</param>
        private void ZonesForFront(object sender, ChangeStatus eventArgs)
        {
            var isSelectedChanged = false;
            var handleChanged = false;
            var otherChanged = false;
            if (this.zones.Receivers.Count == 0)
            {
                isSelectedChanged = this.isSelected == false;
                this.isSelected = true;

                otherChanged = this.selectedIds.Count > 0;
                this.selectedIds.Clear();
            }
            else if (eventArgs.IsAdded)
            {
                // On an addition while isSelected is true, the first zone becomes current and the
                // flag turns false. Example: one zone added to an empty document sets currentId to
                // its id and raises Changed. While the flag is already false, additions leave the
                // current zone alone.
                if (this.isSelected && this.zones.Receivers.Count > 0)
                {
                    isSelectedChanged = true;
                    this.isSelected = false;
                    
                    handleChanged = true;
                    this.currentId = this.zones.Receivers[0].Store.Value;
                }
            }
            else
            {
                // Removing the current zone moves currentId to the first remaining zone.
                if (this.currentId == eventArgs.Point.Store.Value)
                {
                    if (this.zones.Receivers.Count > 0)
                    {
                        // The flag counts as changed only if it was true, but handleChanged still
                        // forces Changed because the current id moved.
                        isSelectedChanged = this.isSelected;
                        this.isSelected = false;

                        handleChanged = true;
                        this.currentId = this.zones.Receivers[0].Store.Value;
                    }
                    else
                    {
                        isSelectedChanged = this.isSelected == false;
                        this.isSelected = true;    
                    }
                }

                // The removed zone also leaves the additional selection, and Cleared is raised
                // only if it was in it.
                if (this.selectedIds.Contains(eventArgs.Point.Store.Value))
                {
                    otherChanged = true;
                    this.selectedIds.Remove(eventArgs.Point.Store.Value);
                }

                var notAllRemoved = false;
                for (var zoneIndex = 0; zoneIndex < this.zones.Receivers.Count; zoneIndex++)
                {
                    if (!this.selectedIds.Contains(this.zones.Receivers[zoneIndex].Store.Value))
                    {
                        notAllRemoved = true;
                    }
                }

                // Same rule as in ZonesForBack: if the list would cover every remaining zone, the
                // first zone is removed from it.
                if (!notAllRemoved && this.selectedIds.Contains(this.zones.Receivers[0].Store.Value))
                {
                    otherChanged = true;
                    this.selectedIds.Remove(this.zones.Receivers[0].Store.Value);
                }
            }

            if (isSelectedChanged || handleChanged)
            {
                this.OnZonesChanged();
            }

            if (otherChanged)
            {
                this.OnHandleChanged();
            }
        }

        internal void Select(ulong handle)
        {
            // No duplicate check: selecting a handle twice stores it twice, and Cleared is raised
            // on every call.
            this.selectedIds.Add(handle);
            this.OnHandleChanged();
        }

        internal void Deselect(ulong handle)
        {
            // List.Remove drops only the first occurrence, and Cleared is raised even when the
            // handle was not in the list.
            this.selectedIds.Remove(handle);
            this.OnHandleChanged();
        }

        /// <summary>
        /// Raises <see cref="Changed" /> for this <see cref="SelectionTracker" />.
        /// </summary>
        private void OnZonesChanged()
        {
            // Reads the delegate once into a local, so a concurrent unsubscribe between the null
            // check and the call cannot null it.
            var handler = this.changed;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Raises <see cref="Cleared" /> for this <see cref="SelectionTracker" />.
        /// </summary>
        private void OnHandleChanged()
        {
            // Reads the delegate once for the same reason before raising Cleared.
            var handler = this.cleared;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
