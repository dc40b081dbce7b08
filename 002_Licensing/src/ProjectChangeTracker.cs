/*
 * Wraps another value binder. After the wrapped binding runs, a target that belongs to the
 * project's sound sources is pushed through the SoundSources setter again.
 */
using System.Collections.Generic;
using System.Linq;
using Geometry;

namespace Licensing
{
    internal class ProjectChangeTracker : IValueBinder
    {
        private readonly IValueBinder operation;
        private readonly IDocumentState project;

        public ProjectChangeTracker(IValueBinder operation, IDocumentState project)
        {
            this.operation = operation;
            this.project = project;
            ArgumentGuard.ThrowIfNullNamed(operation, "operation");
            ArgumentGuard.ThrowIfNullNamed(project, "project");
        }

        public void BindValue(ISoundSourceItem source, ISoundSourceItem target, object value)
        {
            this.operation.BindValue(source, target, value);
            // A target outside the project's list is bound but not refreshed.
            if (this.project.SoundSources.Contains(target))
            {
                this.RefreshSoundSources(target);
            }
        }

        private void RefreshSoundSources(ISoundSourceItem changedSource)
        {
            // Both lists are snapshots taken before any assignment. Setting the list without the
            // item and then the full list makes the setter see a removal and then a re-add. Remove
            // drops only the first occurrence, and the final list matches the original in items
            // and order.
            List<ISoundSourceItem> soundSources = new List<ISoundSourceItem>(this.project.SoundSources);
            List<ISoundSourceItem> withoutChanged = new List<ISoundSourceItem>(soundSources);
            withoutChanged.Remove(changedSource);
            this.project.SoundSources = withoutChanged;
            this.project.SoundSources = soundSources;
        }
    }
}
