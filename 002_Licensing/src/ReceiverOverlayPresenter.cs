using System;
using System.Collections.Generic;
using System.Threading;
using s4fgi;

namespace Licensing
{
    /// <summary>
    /// Connects the receivers of the scene and the receiver selection to the overlay view.
    /// </summary>
    internal class ReceiverOverlayPresenter
    {
        /// <summary>
        /// The overlay view that draws the receivers
        /// </summary>
        private readonly OverlayView view;

        /// <summary>
        /// The scene holding sound sources and receivers
        /// </summary>
        private readonly SoundScene scene;

        /// <summary>
        /// The receiver selection
        /// </summary>
        private readonly SelectionTracker selection;

        /// <summary>
        /// The state deciding how a receiver click is handled
        /// </summary>
        private readonly LoadState loadState;

        /// <summary>
        /// Handlers of the invalidated event
        /// </summary>
        private Action invalidated;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiverOverlayPresenter"/> class.
        /// </summary>
        /// <param name="scene">
        /// The scene.
        /// </param>
        /// <param name="selection">
        /// The receiver selection.
        /// </param>
        /// <param name="loadState">
        /// The state deciding how a receiver click is handled.
        /// </param>
        internal ReceiverOverlayPresenter(SoundScene scene, SelectionTracker selection, LoadState loadState)
        {
            this.loadState = loadState;
            this.scene = scene;
            this.scene.PropertyChanged += OnScenePropertyChanged;
            this.scene.ZoneChanged += OnZoneChanged;
            this.scene.ObjectChanged += OnObjectChanged;

            this.selection = selection;
            this.selection.Changed += OnSelectionChanged;
            this.selection.Cleared += OnSelectionCleared;

            // The view is resolved from the service locator rather than passed in, so each
            // presenter gets whatever instance the locator returns.
            view = (OverlayView)ServiceLocator.GetContainer().Resolve(typeof(OverlayView));

            view.OutlinePaint = ThemeManager.CurrentTheme.GetColor("Receiver_FlagOutlineColor");
            view.CrossPaint = ThemeManager.CurrentTheme.GetColor("Receiver_CrossColor");
            view.CirclePaint = ThemeManager.CurrentTheme.GetColor("Receiver_CircleColor");
            view.NumberPaint = ThemeManager.CurrentTheme.GetColor("Receiver_NumberColor");

            view.ForegroundPaint = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            view.BackgroundPaint = ThemeManager.CurrentTheme.GetColor("Charts_BackroundColor");

            // Overlay starts enabled only when the scene has sound sources and receivers; a null
            // source list counts as none.
            view.OverlayVisible = this.scene.SoundSources != null && this.scene.SoundSources.Count > 0 &&
                        this.scene.Receivers.Count > 0;

            view.ReceiverClicked += OnReceiverClicked;
            view.ReceiverToggled += OnReceiverToggled;
        }

        private event Action InvalidatedInternal
        {
            add
            {
                Action old;
                Action current;
                do
                {
                    old = invalidated;
                    current = old + value;
                }
                while (Interlocked.CompareExchange(ref invalidated, current, old) != old);
            }

            remove
            {
                Action old;
                Action current;
                do
                {
                    old = invalidated;
                    current = old - value;
                }
                while (Interlocked.CompareExchange(ref invalidated, current, old) != old);
            }
        }

        internal event Action Invalidated
        {
            add
            {
                InvalidatedInternal += value;
            }

            remove
            {
                InvalidatedInternal -= value;
            }
        }

        /// <summary>
        /// A receiver was clicked in the overlay
        /// </summary>
        /// <param name="receiverId">The id of the receiver.</param>
        private void OnReceiverClicked(ulong receiverId)
        {
            // When loaded, a click only makes this receiver current.
            if (loadState == LoadState.Loaded)
            {
                selection.CurrentId = receiverId;
                return;
            }

            // Any state other than Loaded or NotLoaded ignores clicks.
            if (loadState != LoadState.NotLoaded)
            {
                return;
            }

            if (selection.IsSelected || selection.CurrentId != receiverId)
            {
                selection.IsSelected = false;
                selection.CurrentId = receiverId;

                // A receiver that becomes current is removed from the extra selection so it is not
                // held twice.
                if (selection.SelectedIds.Contains(receiverId))
                {
                    selection.Deselect(receiverId);
                }

                return;
            }

            if (!selection.IsSelected && selection.CurrentId == receiverId)
            {
                selection.IsSelected = true;
            }
        }

        /// <summary>
        /// A receiver was added to or removed from the selection in the overlay
        /// </summary>
        /// <param name="receiverId">The id of the receiver.</param>
        private void OnReceiverToggled(ulong receiverId)
        {
            // Toggling works only in the NotLoaded state.
            if (loadState != LoadState.NotLoaded)
            {
                return;
            }

            if (selection.SelectedIds.Contains(receiverId))
            {
                selection.Deselect(receiverId);
                return;
            }

            // The toggle selects only while the selection count is below the receiver count minus
            // one, which always leaves at least one receiver unselected.
            if (selection.SelectedIds.Count < scene.Receivers.Count - 1)
            {
                selection.Select(receiverId);

                if (selection.CurrentId == receiverId)
                {
                    selection.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// A property of the scene changed; updates whether the overlay is enabled
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The event arguments.
        /// </param>
        private void OnScenePropertyChanged(object sender, ProjectChangedEventArgs2 args)
        {
            // Like the constructor, a null source list counts as none.
            view.OverlayVisible = scene.SoundSources != null && scene.SoundSources.Count > 0 && scene.Receivers.Count > 0;
        }

        /// <summary>
        /// A receiver was added, changed or removed; updates its flag in the overlay
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The event arguments.
        /// </param>
        private void OnZoneChanged(object sender, ChangeStatus args)
        {
            // Three cases: a visible receiver's flag is drawn or updated, a hidden one's flag is
            // removed, and a null receiver clears all flags.
            if (args.IsAdded)
            {
                System.Drawing.Color color = SeriesPenFactory.GetReceiverColor(args.Point.Number, false, false, false);
                bool visible = args.Point.IsVisible;

                FlagStyle flag = new FlagStyle(args.Point.Store.Value, args.Point.Number, new Tuple<int, int, int>(color.R, color.G, color.B));

                view.SetFlag(flag, visible);
            }
            else if (args.Point != null)
            {
                view.RemoveFlag(args.Point.Store.Value);
            }
            else
            {
                view.ClearFlags();
            }

            // After a zone change the overlay needs more than one receiver, a stricter test than
            // in the constructor and the property handler.
            view.OverlayVisible = scene.SoundSources != null && scene.SoundSources.Count > 0 &&
                        scene.Receivers.Count > 1;
        }

        /// <summary>
        /// Objects of the scene changed; updates all receivers in the overlay
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event arguments.</param>
        private void OnObjectChanged(object sender, ProjectChangeRecord args)
        {
            // Pushes the visibility of every receiver, whichever object changed.
            foreach (NumberedPoint receiver in scene.Receivers)
            {
                view.SetFlagVisible(receiver.Store.Value, receiver.IsVisible);
            }
        }

        /// <summary>
        /// The selection changed
        /// </summary>
        private void OnSelectionChanged()
        {
            view.CurrentReceiver = selection.CurrentId;
            view.HighlightedReceiver = selection.CurrentId;
        }

        /// <summary>
        /// The selection was cleared
        /// </summary>
        private void OnSelectionCleared()
        {
            view.SetSelection(selection.SelectedIds);
        }

        /// <summary>
        /// view getter
        /// </summary>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        internal object GetView()
        {
            return this.view;
        }
    }
}
