/*
 * Copies chosen parts of one source snapshot onto each target writer, with each flag gating one
 * field or group. WriteBatch visits the targets in enumeration order. For each target it applies
 * position, rigging, sources, settings and layout in that fixed sequence, and the helpers share
 * nothing but their arguments. Settings replacement needs both the caller's allowSettingsReplace
 * and the TlttEnabled flag, while TltsEnabled copies settings on its own.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    [Export]
    internal class FilterApplier : IBatchWriter
    {
        /// <summary>
        /// An empty targets sequence writes nothing, and every target gets the same source and
        /// flags.
        /// </summary>
        public void WriteBatch(ISnapshot source, IEnumerable<ISnapshotWriter> targets, IExtendedFlagSet flags, bool allowSettingsReplace)
        {
            foreach (var target in targets)
            {
                ApplyPosition(source, target, flags);
                ApplyRigging(source, target, flags);
                ApplySources(source, target, flags);
                ApplySettings(source, target, flags, allowSettingsReplace);
                ApplyLayout(source, target, flags);
            }
        }

        private static void ApplyPosition(ISnapshot source, ISnapshotWriter target, IFlagSet flags)
        {
            // Here IsVisible gates the X origin copy, and CopyAttributeB and CopyAttributeC gate
            // the Y and Z origin copies.
            if (flags.IsVisible)
            {
                target.OriginX = source.X;
            }

            if (flags.CopyAttributeB)
            {
                target.OriginY = source.Y;
            }

            if (flags.CopyAttributeC)
            {
                target.OriginZ = source.OriginZ;
            }

            if (flags.CopyPositionX)
            {
                target.Horizontal = source.Horizontal;
            }

            if (flags.CopyPositionY)
            {
                target.Tilt = source.Tilt;
            }
        }

        private static void ApplyRigging(ISnapshot source, ISnapshotWriter target, IExtendedFlagSet flags)
        {
            if (flags.IsSelected)
            {
                target.HeightLimits = source.HeightLimits;
            }
        }

        private static void ApplySources(ISnapshot source, ISnapshotWriter target, IExtendedFlagSet flags)
        {
            if (flags.TloEnabled)
            {
                // Frame, box count and boxes go through one call, so the target receives them
                // together.
                target.AssignBoxes(source.Frame, source.BoxCount, source.Boxes);
            }

            if (flags.TltpEnabled)
            {
                target.ApplyGains(source.Gains, source.GainGroupEnabled, source.GainGroupSize);
            }

            if (flags.TltqEnabled)
            {
                target.SplayAngles = source.SplayAngles;
            }

            if (flags.TltrEnabled)
            {
                target.Filters = source.Filters;
                // The selection is copied only when the source has one; otherwise the target keeps
                // its current selection.
                if (source.Selection.HasValue)
                {
                    target.SetSelection(source.Selection.Value);
                }
            }
        }

        private static void ApplySettings(ISnapshot source, ISnapshotWriter target, IExtendedFlagSet flags, bool allowSettingsReplace)
        {
            // When TlttEnabled and TltsEnabled are both set and replacement is allowed,
            // ReplaceSettings runs first and CopySettings then applies the same source settings
            // again.
            if (allowSettingsReplace && flags.TlttEnabled)
            {
                target.ReplaceSettings(source.Settings);
            }

            if (flags.TltsEnabled)
            {
                target.CopySettings(source.Settings);
            }
        }

        private static void ApplyLayout(ISnapshot source, ISnapshotWriter target, IExtendedFlagSet flags)
        {
            if (flags.TltuEnabled)
            {
                target.Layout = source.Layout;
            }
        }
    }
}
