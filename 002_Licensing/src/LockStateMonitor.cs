/*
 * Releases the selection lock when the locked item disappears. It listens for removals from four
 * series: group nodes, panels, executable nodes and preset sources. When any removed item's Tag
 * equals the lockable selection's current Value, it sets IsPaused to false. Subscription happens
 * once, in the constructor, after every argument has been checked and stored.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using global::Geometry;

    [Export]
    internal class LockStateMonitor : RemovedItemsUnlocker
    {
        public LockStateMonitor(IObservableSeries<IGroupNode2> groupNodes, IObservableSeries<IPanelModel> panels, IObservableSeries<IExecutableNode> executableNodes, IObservableSeries<IPresetSource> presetSources, IPauseable lockableSelection)
        {
            ArgumentGuard.ThrowIfNull(groupNodes);
            ArgumentGuard.ThrowIfNull(panels);
            ArgumentGuard.ThrowIfNull(executableNodes);
            ArgumentGuard.ThrowIfNull(presetSources);
            ArgumentGuard.ThrowIfNull(lockableSelection);

            this.groupNodes = groupNodes;
            this.panels = panels;
            this.lockableSelection = lockableSelection;
            this.executableNodes = executableNodes;
            this.presetSources = presetSources;

            // Subscribing last ensures the handlers never run before the fields they read are
            // assigned.
            Subscribe();
        }

        private void Subscribe()
        {
            groupNodes.ItemsRemoved += OnGroupNodesRemoved;
            panels.ItemsRemoved += OnPanelsRemoved;
            executableNodes.ItemsRemoved += OnExecutableNodesRemoved;
            presetSources.ItemsRemoved += OnPresetSourcesRemoved;
        }

        private void OnGroupNodesRemoved(IEnumerable<IGroupNode2> removed)
        {
            UnlockIfRemoved(removed);
        }

        private void OnPanelsRemoved(IEnumerable<IPanelModel> removed)
        {
            UnlockIfRemoved(removed);
        }

        private void OnExecutableNodesRemoved(IEnumerable<IExecutableNode> removed)
        {
            UnlockIfRemoved(removed);
        }

        private void OnPresetSourcesRemoved(IEnumerable<IPresetSource> removed)
        {
            UnlockIfRemoved(removed);
        }

        /// <summary>
        /// All four handlers pass their items here as ITaggable through IEnumerable covariance, so
        /// the matching rule is the same for every series.
        /// </summary>
        private void UnlockIfRemoved(IEnumerable<ITaggable> removed)
        {
            foreach (ITaggable d in removed)
            {
                // Value is read for each item, and a match only clears IsPaused. Several matches
                // repeat the same assignment, and a batch with no match leaves the lock as it was.
                if (d.Tag == lockableSelection.Value)
                {
                    lockableSelection.IsPaused = false;
                }
            }
        }

        private readonly IPauseable lockableSelection;
        private readonly IObservableSeries<IPanelModel> panels;
        private readonly IObservableSeries<IPresetSource> presetSources;
        private readonly IObservableSeries<IExecutableNode> executableNodes;
        private readonly IObservableSeries<IGroupNode2> groupNodes;
    }
}
