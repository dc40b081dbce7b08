/*
 * Keeps a set of source groups built from the panels whose Tag is one of the project's sound
 * source objects, one group per such panel via the group factory. The constructor fills the set
 * quietly from the current panels and then subscribes to panel additions, panel removals and
 * project sound source updates. Panel changes update the set incrementally, while a project update
 * rebuilds it from all panels and reports only the difference. Listeners get ItemsAdded and
 * ItemsRemoved only when the affected sequence is non-empty.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Castle.Core.Internal;
    using S4.Core;
    using global::Geometry;

    internal class AcousticSourceCollection : IObservableSeries<ISourceGroup>
    {
        public AcousticSourceCollection(IObservableSeries<IPanelModel> projectSoundSourcesCollection, IDocumentState project, ISourceGroupFactory acousticSourceProvider)
        {
            ValidateArguments(projectSoundSourcesCollection, project, acousticSourceProvider);

            panels = projectSoundSourcesCollection;
            this.project = project;
            groupFactory = acousticSourceProvider;
            groups = new HashSet<ISourceGroup>();

            // Passing false keeps ItemsAdded silent for the initial load, so listeners only ever
            // see changes made after construction.
            AddPanels(projectSoundSourcesCollection.Items, false);
            projectSoundSourcesCollection.ItemsAdded += OnPanelsAdded;
            projectSoundSourcesCollection.ItemsRemoved += OnPanelsRemoved;
            this.project.SoundSourcesUpdated += OnSoundSourcesUpdated;
        }

        public IEnumerable<ISourceGroup> Items => groups;

        public event Action<IEnumerable<ISourceGroup>> ItemsAdded;

        public event Action<IEnumerable<ISourceGroup>> ItemsRemoved;

        public PlaybackState2 Summary => PlaybackState2.Starting;

        public void Refresh()
        {
            throw new NotSupportedException();
        }

        private void OnSoundSourcesUpdated()
        {
            // The old groups are snapshotted before Clear so the diff below still has them.
            ISourceGroup[] oldSources = groups.ToArray();
            // Worked diff: if the old set is {A, B} and the rebuilt one is {B, C}, listeners get
            // ItemsRemoved with A first, then ItemsAdded with C.
            IEnumerable<ISourceGroup> updatedSources = CreateGroups(panels.Items);

            groups.Clear();
            AddGroups(updatedSources);

            RaiseItemsRemoved(oldSources.Except(updatedSources));
            RaiseItemsAdded(updatedSources.Except(oldSources));
        }

        private void AddGroups(IEnumerable<ISourceGroup> sourceGroups)
        {
            sourceGroups.ForEach(AddGroup);
        }

        private void OnPanelsRemoved(IEnumerable<IPanelModel> removedPanels)
        {
            // Removed panels are mapped through the factory again, and the results are removed
            // from the set by equality. Panels that are not project sources are filtered out
            // first, and groups absent from the set are ignored by HashSet.Remove.
            IEnumerable<ISourceGroup> removed = CreateGroups(removedPanels);

            removed.ForEach(RemoveGroup);
            RaiseItemsRemoved(removed);
        }

        private ISourceGroup[] CreateGroups(IEnumerable<IPanelModel> panelModels)
        {
            // The result is materialized so the factory runs once per panel, even though callers
            // enumerate it several times for adding, the emptiness check and the event.
            return SelectProjectSources(panelModels).Select(groupFactory.CreateGroup).ToArray();
        }

        private IEnumerable<IPanelModel> SelectProjectSources(IEnumerable<IPanelModel> panelModels)
        {
            return panelModels.Where(IsProjectSource);
        }

        private void AddPanels(IEnumerable<IPanelModel> addedPanels, bool raiseEvent = true)
        {
            IEnumerable<ISourceGroup> added = CreateGroups(addedPanels);

            AddGroups(added);
            if (raiseEvent)
            {
                RaiseItemsAdded(added);
            }
        }

        private static void ValidateArguments(IObservableSeries<IPanelModel> projectSoundSourcesCollection, IDocumentState project, ISourceGroupFactory acousticSourceProvider)
        {
            if (projectSoundSourcesCollection == null)
            {
                throw new ArgumentNullException(nameof(projectSoundSourcesCollection));
            }

            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }

            if (acousticSourceProvider == null)
            {
                throw new ArgumentNullException(nameof(acousticSourceProvider));
            }
        }

        private void RaiseItemsAdded(IEnumerable<ISourceGroup> sourceGroups)
        {
            // An empty sequence raises nothing, so listeners never receive empty notifications.
            if (!sourceGroups.Any())
            {
                return;
            }

            EventRaiser.Raise(ItemsAdded, sourceGroups);
        }

        private void RaiseItemsRemoved(IEnumerable<ISourceGroup> sourceGroups)
        {
            if (!sourceGroups.Any())
            {
                return;
            }

            EventRaiser.Raise(ItemsRemoved, sourceGroups);
        }

        private void OnPanelsAdded(IEnumerable<IPanelModel> addedPanels)
        {
            AddPanels(addedPanels, true);
        }

        private void AddGroup(ISourceGroup sourceGroup)
        {
            groups.Add(sourceGroup);
        }

        private void RemoveGroup(ISourceGroup sourceGroup)
        {
            groups.Remove(sourceGroup);
        }

        private bool IsProjectSource(IPanelModel panel)
        {
            // Membership is decided by the panel's Tag being present in the project's current
            // SoundSourceObjects, so it is re-evaluated on every call.
            return project.SoundSourceObjects.Contains(panel.Tag);
        }

        private readonly ISourceGroupFactory groupFactory;
        private readonly IDocumentState project;
        private readonly IObservableSeries<IPanelModel> panels;
        /// <summary>
        /// As a HashSet, groups that compare equal are stored only once.
        /// </summary>
        private readonly HashSet<ISourceGroup> groups;
    }
}
