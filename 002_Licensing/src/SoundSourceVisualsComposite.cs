/*
 * Keeps a container of child visuals for one panel model: connector visuals for its entries, and
 * exactly one of two sound source visuals depending on the selection. The container is built first
 * because both the selection visuals and the connector visuals are added to it. Then the selection
 * visual is chosen, and connector visuals are created for the existing entries before the entry
 * events are subscribed. When the selected item equals the model's tag, the visual from the 2D
 * factory, placed in the container's layout, replaces the one from the 3D factory, which is placed
 * in the projection plane; otherwise the reverse happens. Dispose detaches the handlers and
 * disposes the container.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Licensing
{
    /// <summary>
    /// Composes the visuals of a sound source and its connections.
    /// </summary>
    /// <seealso cref="s4dtd.VisualBase" />
    /// <seealso cref="IBackground" />
    /// <seealso cref="s4dtg.IChartElement" />
    /// <seealso cref="System.IDisposable" />
    internal class SoundSourceVisualsComposite : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, IDisposable
    {
        private readonly List<s4dtg.IChartElement> children = new List<s4dtg.IChartElement>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceVisualsComposite" /> class.
        /// </summary>
        /// <param name="soundSource">The sound source.</param>
        /// <param name="selectedItem">The selected item.</param>
        /// <param name="projectionPlane">The projection plane.</param>
        /// <param name="layerInfo">The layer information.</param>
        /// <param name="possibleAnglesVisuFactory">The connection visu creator.</param>
        /// <param name="soundSource3DVisuFactory">The sound source 3D visu factory.</param>
        /// <param name="soundSource2DVisuFactory">The sound source 2D visu factory.</param>
        public SoundSourceVisualsComposite(IPanelModel soundSource, IValueHolder3 selectedItem, IPositionable projectionPlane, IIntMap layerInfo, ISessionFactory2 possibleAnglesVisuFactory, IBuilderI soundSource3DVisuFactory, IBuilderH soundSource2DVisuFactory)
        {
            // Each dependency is checked before any field or event is touched, so a null argument
            // leaves no handler attached.
            Validation.ArgumentGuard.ThrowIfNullNamed(soundSource, "soundSource");
            Validation.ArgumentGuard.ThrowIfNullNamed(selectedItem, "selectedItem");
            Validation.ArgumentGuard.ThrowIfNullNamed(projectionPlane, "projectionPlane");
            Validation.ArgumentGuard.ThrowIfNullNamed(layerInfo, "layerInfo");
            Validation.ArgumentGuard.ThrowIfNullNamed(possibleAnglesVisuFactory, "possibleAnglesVisuFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(soundSource2DVisuFactory, "soundSource2DVisuFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(soundSource3DVisuFactory, "soundSource3DVisuFactory");

            this.PointUnit = s4dtg.Alignment2.Data;

            this.layerInfo = layerInfo;
            this.soundSource = soundSource;
            this.selectedItem = selectedItem;
            this.projectionPlane = projectionPlane;
            this.selectedItem.ValueChanged += OnSelectionChanged;
            this.connectorVisualFactory = possibleAnglesVisuFactory;
            this.soundSource3DVisuFactory = soundSource3DVisuFactory;
            this.soundSource2DVisuFactory = soundSource2DVisuFactory;

            this.CreateContainer();
            this.UpdateSelectionVisuals();

            // Existing entries are handled before the subscriptions, so entries present at
            // construction are covered once, by this direct call.
            this.OnEntriesAdded(this.soundSource.Entries);
            this.soundSource.EntriesAdded += OnEntriesAdded;
            this.soundSource.EntriesRemoved += OnEntriesRemoved;
        }

        public override ICollection<s4dtg.IChartElement> Children => this.children;

        private readonly IPanelModel soundSource;

        private readonly IIntMap layerInfo;

        private readonly IValueHolder3 selectedItem;

        private readonly IPositionable projectionPlane;

        private readonly ISessionFactory2 connectorVisualFactory;

        private CompositeItemCollection container;

        private readonly IBuilderI soundSource3DVisuFactory;

        private readonly IBuilderH soundSource2DVisuFactory;

        private IExtendedHandle unselectedVisual;

        private IExtendedHandle selectedVisual;

        public void Dispose()
        {
            selectedItem.ValueChanged -= OnSelectionChanged;
            soundSource.EntriesAdded -= OnEntriesAdded;
            soundSource.EntriesRemoved -= OnEntriesRemoved;
            this.container.Dispose();
        }

        private void CreateContainer()
        {
            this.container = new CompositeItemCollection(soundSource.Layout, projectionPlane);
            this.children.Add(container);
        }

        private void OnEntriesAdded(IEnumerable<IFrameEntry> entries)
        {
            // Connector visuals are created for the whole sound source, not just for the added
            // entries, at depth Dimension2000, and are filtered below.
            var visuals = this.connectorVisualFactory.CreateConnectorVisuals(this.soundSource, container.Layout, this.layerInfo.Dimension2000).ToArray();

            for (var i = 0; i < visuals.Length; ++i)
            {
                // A new visual is kept only if no session already in the container has the same
                // connector; duplicates are disposed at once. For example, adding one entry to a
                // source that already has two keeps only the one new connector visual.
                var visual = visuals[i];
                // is visu already added?
                if (this.container.Children.OfType<IDocumentSession>().All(existing => existing.Connector != visual.Connector))
                    this.container.AddChild(visual);
                else
                    ((IDisposable)visual).Dispose();
            }
        }

        /// <summary>
        /// Sessions whose connector is among the removed entries are first collected into an array,
        /// because removing children while enumerating the container's children would change that
        /// collection during the loop. Each one is removed and then disposed.
        /// </summary>
        private void OnEntriesRemoved(IEnumerable<IFrameEntry> entries)
        {
            // the visuals of removed entries must be gone
            foreach (var session in this.container.Children.OfType<IDocumentSession>().Where(existing => entries.Contains(existing.Connector)).ToArray())
            {
                this.container.RemoveChild(session);
                ((IDisposable)session).Dispose();
            }
        }

        private void OnSelectionChanged(object value)
        {
            this.UpdateSelectionVisuals();
        }

        private void UpdateSelectionVisuals()
        {
            // Removing before adding keeps at most one of the two visuals in the container at any
            // time.
            if (this.selectedItem.Value == this.soundSource.Tag)
            {
                this.RemoveUnselectedVisual();
                this.AddSelectedVisual();
            }
            else
            {
                this.RemoveSelectedVisual();
                this.AddUnselectedVisual();
            }
        }

        private void AddUnselectedVisual()
        {
            // The null checks make each add and remove idempotent, so repeated selection events
            // with the same outcome do nothing.
            if (this.unselectedVisual != null)
                return;

            // The unselected visual is positioned by the projection plane and the selected one by
            // the container's layout; both get the depths Dimension2000 and Dimension2500.
            this.unselectedVisual = soundSource3DVisuFactory.CreatePager(soundSource, projectionPlane, layerInfo.Dimension2000, layerInfo.Dimension2500);
            this.container.AddChild(this.unselectedVisual);
        }

        private void RemoveSelectedVisual()
        {
            if (this.selectedVisual == null)
                return;

            this.container.RemoveChild(this.selectedVisual);
            ((IDisposable)this.selectedVisual).Dispose();
            // Clearing the field after disposal lets a later selection change create a fresh
            // visual.
            this.selectedVisual = null;
        }

        private void AddSelectedVisual()
        {
            if (this.selectedVisual != null)
                return;

            this.selectedVisual = soundSource2DVisuFactory.CreatePager(soundSource, container.Layout, layerInfo.Dimension2000, layerInfo.Dimension2500);
            this.container.AddChild(this.selectedVisual);
        }

        private void RemoveUnselectedVisual()
        {
            if (this.unselectedVisual == null)
                return;

            this.container.RemoveChild(this.unselectedVisual);
            ((IDisposable)this.unselectedVisual).Dispose();
            this.unselectedVisual = null;
        }
    }
}
