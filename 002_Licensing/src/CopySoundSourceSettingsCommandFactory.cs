/*
 * Builds a new SoundSourceSettingsCopyCommand per call, and that command throws if any argument is
 * null.
 */
namespace Licensing
{
    internal class CopySoundSourceSettingsCommandFactory : IShutdownFactory
    {
        public IShutdownable CreateShutdown(IPanelModel source, IPanelModel target, IFlagSet settings)
        {
            return new SoundSourceSettingsCopyCommand(source, target, settings);
        }
    }
}
