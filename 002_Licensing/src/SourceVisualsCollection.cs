/*
 * Maintains one group of child visuals for each frame source of a panel model; the groups are
 * created through an item query factory and disposed when their frame goes away. Existing frames
 * are processed before the add and remove events are subscribed. visualsBySource remembers which
 * visuals belong to each frame so that removal can find them, and the hash set of children stores
 * each visual once. Suspend and Resume only toggle visibility.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace Licensing
{
    /// <summary>
    /// Groups the visuals created for each source frame.
    /// </summary>
    /// <seealso cref="s4dtd.VisualBase" />
    /// <seealso cref="IExtendedHandle" />
    /// <seealso cref="IBackground" />
    /// <seealso cref="System.IDisposable" />
    internal class SourceVisualsCollection : s4dtd.VisualBase, IExtendedHandle, IBackground, s4dtg.IChartElement, IDisposable
    {
        private readonly HashSet<s4dtg.IChartElement> children = new HashSet<s4dtg.IChartElement>();

        private readonly Dictionary<IFrameSource, IEnumerable<s4dtg.IChartElement>> visualsBySource = new Dictionary<IFrameSource, IEnumerable<s4dtg.IChartElement>>();

        /// <summary>
        /// Creates a new instance of the <see cref="SourceVisualsCollection"/> class, using the specified info source and visu factory.
        /// </summary>
        /// <param name="layerInfo">The layer info.</param>
        /// <param name="layerMechFactory">The visu factory.</param>
        /// <param name="baseItemId">The base id for all child visu to distinguish which of the visus has been clicked.</param>
        /// <param name="layerPosition">The layer position.</param>
        public SourceVisualsCollection(IPanelModel layerInfo, IItemQuery layerMechFactory, int baseItemId, int layerPosition)
        {
            this.layerInfo = layerInfo;
            this.factory = layerMechFactory;
            this.baseItemId = baseItemId;
            this.layerPosition = layerPosition;

            this.OnFramesAdded(this.layerInfo.Frames);

            this.layerInfo.FramesAdded += this.OnFramesAdded;
            this.layerInfo.FramesRemoved += this.OnFramesRemoved;
        }

        public override ICollection<s4dtg.IChartElement> Children => this.children;

        public void Dispose()
        {
            this.layerInfo.FramesAdded -= this.OnFramesAdded;
            this.layerInfo.FramesRemoved -= this.OnFramesRemoved;

            // Only visuals that implement IBackground are disposed, both here and when a frame is
            // removed.
            foreach (var visual in this.visualsBySource.Values.SelectMany(visuals => visuals.OfType<IBackground>()))
                ((IDisposable)visual).Dispose();
        }

        public void Suspend()
        {
            IsVisible = false;
        }

        public void Resume()
        {
            IsVisible = true;
        }

        private void OnFramesRemoved(IEnumerable<IFrameSource> frames)
        {
            var removed = new List<s4dtg.IChartElement>();

            // A frame that was never added makes the indexer throw KeyNotFoundException.
            foreach (var frame in frames)
            {
                removed.AddRange(visualsBySource[frame]);
                visualsBySource.Remove(frame);
            }

            foreach (var child in removed)
            {
                this.children.Remove(child);
                if (child is IBackground visual)
                    ((IDisposable)visual).Dispose();
            }

            // Listeners are notified once per call with every removed visual, after the children
            // set and the map have been updated.
            this.OnChildrenRemoved(removed);
        }

        private void OnFramesAdded(IEnumerable<IFrameSource> frames)
        {
            var added = new List<s4dtg.IChartElement>();

            foreach (var frame in frames)
            {
                // The factory's sequence is copied to an array, so the same instances are stored
                // in the map, the children set and the notification list.
                var visuals = this.factory.CreateItems(frame, this.baseItemId, this.layerPosition).Cast<s4dtg.IChartElement>().ToArray();
                added.AddRange(visuals);
                children.UnionWith(visuals);
                // Adding a frame that is already in the map throws ArgumentException.
                visualsBySource.Add(frame, visuals);
            }

            // One notification covers all frames in the batch, and it is raised even when no
            // visuals were made.
            this.OnChildrenAdded(added);
        }

        private readonly IPanelModel layerInfo;

        private readonly IItemQuery factory;

        private readonly int baseItemId;

        private readonly int layerPosition;
    }
}
