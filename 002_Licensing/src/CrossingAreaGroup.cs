/*
 * Keeps one CrossingAreaVisual child for each connection of a given line group, using a connection
 * scope created from the mapper. Connections that exist at construction are turned into visuals.
 * After that, ConnectionsAdded and ConnectionsRemoved create or drop visuals by their Source id
 * and report the change to the base class. The dictionary of visuals is the shared state behind
 * Children. Dispose detaches the scope's handlers and disposes the scope; Resume and Suspend only
 * toggle visibility.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    internal class CrossingAreaGroup : s4dtd.VisualBase, IExtendedHandle
    {
        public CrossingAreaGroup(IGroupNode2 miniSpeakerLine, ISessionSource miniSpeakerLineMapper,
            s4dti.ThemeManager themeManager, IIntMap layerInfo,
            IItemLookup2 warningVisualFactory)
        {
            // The scope is created here for this group and disposed in Dispose.
            m_miniSpeakerLines = miniSpeakerLineMapper.CreateScope(miniSpeakerLine);
            m_miniSpeakerLines.ConnectionsAdded += OnAddCollection;
            m_miniSpeakerLines.ConnectionsRemoved += OnRemoveCollection;

            m_themeManager = themeManager;
            m_layerInfo = layerInfo;
            m_warningVisualFactory = warningVisualFactory;
            // Seeds the map with the connections already present in the scope at construction.
            OnAddCollection();
        }
        public override ICollection<s4dtg.IChartElement> Children
        {
            get
            {
                // Returns a fresh list each time, so a caller enumerating it is unaffected by
                // later add or remove events.
                return new List<s4dtg.IChartElement>(m_visualizations.Values);
            }
        }

        #region IDisposable implementation

        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            m_miniSpeakerLines.ConnectionsAdded -= OnAddCollection;
            m_miniSpeakerLines.ConnectionsRemoved -= OnRemoveCollection;

            m_miniSpeakerLines.Dispose();
        }
        #endregion

        #region IExtendedHandle implementation

        /// <summary>
        /// Makes the visualization visible again.
        /// </summary>
        public void Resume()
        {
            IsVisible = true;
        }

        /// <summary>
        /// Hides the visualization.
        /// </summary>
        public void Suspend()
        {
            IsVisible = false;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Unlike the event overload, this one does not call OnChildrenAdded; the visuals it
        /// creates are reachable through Children.
        /// </summary>
        private void OnAddCollection()
        {
            List<s4dtg.IChartElement> drawingCommands = new List<s4dtg.IChartElement>();
            foreach (IConnectionEntry line in m_miniSpeakerLines.Connections)
            {
                CrossingAreaVisual newLineAreaWarningVisu = new CrossingAreaVisual(line, m_themeManager, m_layerInfo, m_warningVisualFactory);
                // Dictionary.Add throws ArgumentException if a visual for the same Source already
                // exists, so each source maps to exactly one visual.
                m_visualizations.Add(line.Source, newLineAreaWarningVisu);
                drawingCommands.Add(newLineAreaWarningVisu);
            }
        }

        private void OnAddCollection(IEnumerable<IConnectionEntry> addedMiniSpeakerLines)
        {
            var drawingCommands = new List<s4dtg.IChartElement>();
            foreach (IConnectionEntry line in addedMiniSpeakerLines)
            {
                CrossingAreaVisual newLineAreaWarningVisu = new CrossingAreaVisual(line, m_themeManager, m_layerInfo, m_warningVisualFactory);
                m_visualizations.Add(line.Source, newLineAreaWarningVisu);
                drawingCommands.Add(newLineAreaWarningVisu);
            }

            // Reports only the visuals created in this call.
            base.OnChildrenAdded(drawingCommands);
        }

        private void OnRemoveCollection(IEnumerable<IConnectionEntry> removedMiniSpeakerLines)
        {
            var drawingCommands = new List<s4dtg.IChartElement>();
            foreach (IConnectionEntry line in removedMiniSpeakerLines)
            {
                // The indexer throws KeyNotFoundException for a source that was never added; the
                // visual is read before removal so it can be reported.
                drawingCommands.Add(m_visualizations[line.Source]);
                m_visualizations.Remove(line.Source);
            }
            base.OnChildrenRemoved(drawingCommands);
        }

        /// <summary>
        /// Keyed by the connection's Source id and used by both add paths and the remove path.
        /// </summary>
        private readonly Dictionary<EventRunner.ObjectId, CrossingAreaVisual> m_visualizations = new Dictionary<EventRunner.ObjectId, CrossingAreaVisual>();
        private readonly IConnectionScope m_miniSpeakerLines;
        private readonly s4dti.ThemeManager m_themeManager;
        private readonly IIntMap m_layerInfo;
        private readonly IItemLookup2 m_warningVisualFactory;
        #endregion
    }
}
