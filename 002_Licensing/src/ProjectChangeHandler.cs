namespace Licensing
{
    using BRASATRA.Focus.GUI.WinForms;
    using BRASATRA.Focus.Model;
    using global::Geometry;
    using BRASATRA.Sync;
    using System.ComponentModel.Composition;

#pragma warning disable

    [Export]
    internal class ProjectChangeHandler : IStateApplier
    {
        private readonly IDocumentState documentState;
        private readonly Persistence2.IWorker projectServices;

        public ProjectChangeHandler(IDocumentState state, Persistence2.IWorker services)
        {
            Validation.ArgumentGuard.ThrowIfNull(state);
            Validation.ArgumentGuard.ThrowIfNull(services);

            documentState = state;
            projectServices = services;
        }

        /// <summary>
        /// A null source, or a source that was not newly created, returns before any flag or
        /// selection changes.
        /// </summary>
        public void ApplyChange(s4sy.IQueryResult source, bool intoGroup)
        {
            if (source == null)
            {
                return;
            }

            ISoundSourceItem soundSource = CreateSoundSource(source, intoGroup, out var created);
            if (!created)
            {
                return;
            }


            // IsRunning stays true only around the edits below and is reset at the end. An exception in
            // between leaves it set.
            projectServices.IsRunning = true;
            // Handle grouping (copying twice).
            if (intoGroup && documentState.SelectedSoundSource is BoxArrayModel)
            {
                // Clone the group itself.
                var groupClone = CloneGroup();

                // Clone the sound source.
                var sourceClone = CloneSoundSource(soundSource);

                // Perform cloning.
                CopySettings(groupClone, (IDocumentModel)sourceClone);

                // Add it to the group.
                AddToGroup(sourceClone);
            }
            else
            {
                // Copy the placement.
                CopyPosition(documentState.SelectedSoundSource, soundSource);
                // The position comes first, then the orientation. Both read from the previously
                // selected source, so they must run before SetSelected replaces it.
                CopyTransform(documentState.SelectedSoundSource, soundSource);

                documentState.SoundSourcesManager.Link(documentState.SelectedSoundSource, soundSource);
            }

            // The new source becomes the selection before the change is raised, so the
            // notification on the next line goes to the new source.
            documentState.SetSelected(this, soundSource);
            documentState.SelectedSoundSource.OnProjectChanged(this, Option.PinPointsChanged, ProjectChangedStage.FromGUI);

            projectServices.IsRunning = false;
            documentState.RaiseOwnerChanged(this);
        }

        /// <summary>
        /// The clone is added next to the current selection through the same Link call the
        /// ungrouped path uses.
        /// </summary>
        private void AddToGroup(IProjectSession sourceClone)
        {
            documentState.SoundSourcesManager.Link(documentState.SelectedSoundSource, sourceClone);
        }

        private IProjectSession CloneSoundSource(ISoundSourceItem soundSource)
        {
            // The as cast gives null when the source is not a BoxArrayModel.
            return documentState.SoundSourcesManager.OpenSession(soundSource as BoxArrayModel);
        }

        private IDocumentModel CloneGroup()
        {
            return (IDocumentModel)documentState.SoundSourcesManager.GetTarget(documentState.SelectedSoundSource);
        }

        private static void CopySettings(IDocumentModel source, IDocumentModel target)
        {
            var selection = CreateCopySelection();
            var copier = new SoundSourceSettingsCopier(source, target, selection, new CopySoundSourceSettingsCommandFactory());
            copier.CopyAll();
        }

        /// <summary>
        /// Every attribute is turned on, along with all six sub-flags of the first attribute, so
        /// the group clone receives the full settings.
        /// </summary>
        private static CopySettingsSelection CreateCopySelection()
        {
            var selection = new CopySettingsSelection();
            selection.CopyAttributeTwo = true;
            selection.CopyAttributeFive = true;
            selection.CopyAttributeThree = true;
            selection.CopyAttributeFour = true;
            selection.CopyAttributeOne = true;
            selection.PositionSettings.IsVisible = true;
            selection.PositionSettings.CopyAttributeB = true;
            selection.PositionSettings.CopyAttributeC = true;
            selection.PositionSettings.CopyPositionX = true;
            selection.PositionSettings.CopyPositionY = true;
            selection.PositionSettings.CopyPositionZ = true;
            return selection;
        }

        /// <summary>
        /// intoGroup picks FindItemOrCreate instead of FindItem; only FindItem gets the scene value cast to IMetrics.
        /// </summary>
        private ISoundSourceItem CreateSoundSource(s4sy.IQueryResult source, bool intoGroup, out bool created)
        {
            var media = LibraryLoader.ResolveSource(source);

            if (!intoGroup)
            {
                return documentState.SoundSourcesManager.FindItem(media, (IMetrics)documentState.SceneHost.Config, out created);
            }

            return documentState.SoundSourcesManager.FindItemOrCreate(media, documentState.SceneHost.Config, out created);
        }

        private static void CopyPosition(ISoundSourceItem reference, ISoundSourceItem soundSource)
        {
            reference.End.CopyTo(soundSource.End);
        }

        /// <summary>
        /// Issue: WLAUDIOWRLSTUD-12991 - Adding Source adds 0 into position
        /// </summary>
        /// <param name="source">The object which should be cloned.</param>
        /// <param name="target">Target cloned object.</param>
        public static void CopyTransform(ISoundSourceItem source, ISoundSourceItem target)
        {
            // Horizontal is always copied. Vertical is copied only for solo targets and Rotation only for muted
            // ones; otherwise each is reset to a zero angle.
            target.Start.Horizontal = source.Start.Horizontal;

            target.Start.Vertical = target.IsSolo ? source.Start.Vertical : new global::Geometry.Angle2(0.0);
            target.Start.Rotation = target.IsMuted ? source.Start.Rotation : new global::Geometry.Angle2(0.0);
        }
    }
}
