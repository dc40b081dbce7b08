/*
 * Copies selected settings from one document model to another in a single pass. Five plain
 * properties are copied one by one according to the CopySettingsSelection flags. The layout part
 * is delegated to a command built by the factory from the selection's PositionSettings; that
 * command is created once in the constructor and runs last in CopyAll.
 */
using Geometry;

namespace Licensing
{
    internal class SoundSourceSettingsCopier
    {
        private readonly IDocumentModel source;
        private readonly IDocumentModel target;
        private readonly CopySettingsSelection settings;
        private readonly IShutdownable placementCommand;
        public SoundSourceSettingsCopier(
            IDocumentModel source,
            IDocumentModel target,
            CopySettingsSelection settings,
            IShutdownFactory copySoundSourceSettingsCommandFactory)
        {
            ValidateArguments(source, target, settings, copySoundSourceSettingsCommandFactory);
            this.source = source;
            this.target = target;
            this.settings = settings;
            // The command receives the PositionSettings object itself. With
            // SoundSourceSettingsCopyCommand its flags are read only when Shutdown runs, so flag
            // changes made before CopyAll still count.
            this.placementCommand = copySoundSourceSettingsCommandFactory.CreateShutdown(source, target, settings.PositionSettings);
        }

        public void CopyAll()
        {
            // The order is Enabled, StackCount, Rank, Offset, Gain and then layout. Each step
            // checks only its own flag, so any mix can be chosen.
            this.CopyEnabled();
            this.CopyFirstAttribute();
            this.CopyRank();
            this.CopyOffset();
            this.CopyGain();
            this.CopyPlacement();
        }

        private void CopyPlacement()
        {
            this.placementCommand.Shutdown();
        }

        private void CopyEnabled()
        {
            // The attribute flags are not numbered in copy order: Five gates Enabled, One gates
            // StackCount, Two gates Rank, Four gates Offset and Three gates Gain.
            if (this.settings.CopyAttributeFive)
            {
                this.target.Enabled = this.source.Enabled;
            }
        }

        private void CopyOffset()
        {
            if (this.settings.CopyAttributeFour)
            {
                this.target.Offset = this.source.Offset;
            }
        }

        private void CopyGain()
        {
            if (this.settings.CopyAttributeThree)
            {
                this.target.Gain = this.source.Gain;
            }
        }

        private void CopyRank()
        {
            if (this.settings.CopyAttributeTwo)
            {
                this.target.Rank = this.source.Rank;
            }
        }

        private void CopyFirstAttribute()
        {
            if (this.settings.CopyAttributeOne)
            {
                this.target.StackCount = this.source.StackCount;
            }
        }

        private static void ValidateArguments(IDocumentModel source, IDocumentModel target, CopySettingsSelection settings, IShutdownFactory copySoundSourceSettingsCommandFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(source, "source");
            ArgumentGuard.ThrowIfNullNamed(target, "target");
            ArgumentGuard.ThrowIfNullNamed(settings, "settings");
            ArgumentGuard.ThrowIfNullNamed(copySoundSourceSettingsCommandFactory, "copySoundSourceSettingsCommandFactory");
        }
    }
}
