/*
 * Copies selected layout values from a source panel model to a target when Shutdown runs. It
 * copies the position's MinX, MaxX and Tolerance, then the chosen rotation components. Each value
 * is gated by one flag of the IFlagSet, and the flags are read at call time.
 */
using Geometry;

namespace Licensing
{
    internal class SoundSourceSettingsCopyCommand : IShutdownable
    {
        private readonly IPanelModel source;
        private readonly IPanelModel target;
        private readonly IFlagSet settings;
        public SoundSourceSettingsCopyCommand(
            IPanelModel source,
            IPanelModel target,
            IFlagSet settings)
        {
            ValidateArguments(source, target, settings);
            this.source = source;
            this.target = target;
            this.settings = settings;
        }

        /// <summary>
        /// One decomposer is shared by every instance of this class.
        /// </summary>
        private static readonly RotationDecomposer positionHelper = new RotationDecomposer();

        public void Shutdown()
        {
            this.ApplyVisibility();
            this.ApplyAttributeB();
            this.ApplyAttributeC();
            this.ApplyPosition();
        }

        private void ApplyPosition()
        {
            // With no axis flag set, the target's orientation is not touched at all.
            if (this.NoAxisSelected())
            {
                return;
            }
            // Unselected components become 0 instead of keeping the target's values. With only X
            // set and a source of roll 30, pitch 10 and yaw 45, the target gets roll 30, pitch 0
            // and yaw 0.
            EulerAngles sourceDimensions = positionHelper.DecomposeRotation(this.source.Layout.Orientation);
            double x = 0.0;
            if (this.settings.CopyPositionX)
            {
                x = sourceDimensions.Roll;
            }
            double y = 0.0;
            if (this.settings.CopyPositionY)
            {
                y = sourceDimensions.Pitch;
            }
            double z = 0.0;
            if (this.settings.CopyPositionZ)
            {
                z = sourceDimensions.Yaw;
            }
            this.target.Layout.Orientation.Assign(positionHelper.ComposeRotation(x, y, z));
        }

        private bool NoAxisSelected()
        {
            return !this.settings.CopyPositionX && !this.settings.CopyPositionY && !this.settings.CopyPositionZ;
        }

        private void ApplyAttributeC()
        {
            if (this.settings.CopyAttributeC)
            {
                this.target.Layout.Position.Tolerance = this.source.Layout.Position.Tolerance;
            }
        }

        private void ApplyAttributeB()
        {
            if (this.settings.CopyAttributeB)
            {
                this.target.Layout.Position.MaxX = this.source.Layout.Position.MaxX;
            }
        }

        private void ApplyVisibility()
        {
            // The IsVisible flag is what gates the MinX copy.
            if (this.settings.IsVisible)
            {
                this.target.Layout.Position.MinX = this.source.Layout.Position.MinX;
            }
        }

        private static void ValidateArguments(IPanelModel source, IPanelModel target, IFlagSet settings)
        {
            ArgumentGuard.ThrowIfNullNamed(source, "source");
            ArgumentGuard.ThrowIfNullNamed(target, "target");
            ArgumentGuard.ThrowIfNullNamed(settings, "settings");
        }
    }
}
