/*
 * Implements ISnapshotFactory as a MEF export that builds a fixed default flag set. Each call
 * returns a new FlagSet2, so a caller can change the result without affecting later defaults.
 */
namespace Licensing
{
    using System.ComponentModel.Composition;

    [Export]
    internal class DefaultPreconditionStateFactory : ISnapshotFactory
    {
        public IExtendedFlagSet CreateDefault()
        {
            // Only IsVisible, CopyAttributeB and CopyPositionX start false; every other flag in
            // this initializer starts true.
            return new FlagSet2()
            {
                IsVisible = false,
                CopyAttributeB = false,
                CopyAttributeC = true,
                CopyPositionX = false,
                CopyPositionY = true,
                IsSelected = true,
                TloEnabled = true,
                TltpEnabled = true,
                TltqEnabled = true,
                TltrEnabled = true,
                TlttEnabled = true,
                TltsEnabled = true,
                TltuEnabled = true
            };
        }
    }
}
