/*
 * Builds status-bar text for 2D and 3D positions, with or without a dB value, from composite
 * format strings supplied at construction. Each coordinate is formatted by the device host's
 * "Length" formatting with its unit symbol. The dB value is rounded to one decimal and passed
 * together with a literal "dB" unit argument.
 */
using BRASATRA.Focus;

namespace Licensing
{
    /// <summary>
    /// Exported for MEF composition under its own type.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class LengthLabelFormatter : ILabelFormatter
    {
        private readonly IDeviceSource deviceSource;
        private readonly string positionFormat;
        private readonly string positionWithSplFormat;
        private readonly string xyPositionFormat;
        private readonly string xyPositionWithSplFormat;

        /// <summary>
        /// Passes the resource strings in the parameter order of the main constructor: 3D with
        /// value, 3D alone, 2D with value, 2D alone.
        /// </summary>
        public LengthLabelFormatter(IDeviceSource deviceSource)
            : this(Strings.StatusBarInfoFormatStringPositionWithSpl, Strings.StatusBarInfoFormatStringPositionWithoutSpl, Strings.StatusBarInfoFormatStringXyPositionWithSpl, Strings.StatusBarInfoFormatStringXyPosition, deviceSource)
        {
        }
        public LengthLabelFormatter(
            string positionWithSplFormat,
            string positionFormat,
            string xyPositionWithSplFormat,
            string xyPositionFormat,
            IDeviceSource deviceSource)
        {
            // All five arguments are checked before any field is set, so construction either fully
            // succeeds or throws.
            s4ut.ArgumentGuard.ThrowIfNull(positionWithSplFormat);
            s4ut.ArgumentGuard.ThrowIfNull(positionFormat);
            s4ut.ArgumentGuard.ThrowIfNull(xyPositionWithSplFormat);
            s4ut.ArgumentGuard.ThrowIfNull(xyPositionFormat);
            s4ut.ArgumentGuard.ThrowIfNull(deviceSource);

            this.positionWithSplFormat = positionWithSplFormat;
            this.positionFormat = positionFormat;
            this.xyPositionWithSplFormat = xyPositionWithSplFormat;
            this.xyPositionFormat = xyPositionFormat;
            this.deviceSource = deviceSource;
        }

        public string FormatPointWithValue(s4co.Point3D point, double value)
        {
            // The host decides the length unit and precision, so the text follows the host's unit
            // setting, not the raw metre value.
            var xString = deviceSource.Host.FormatWithSymbol("Length", point.X);
            var yString = deviceSource.Host.FormatWithSymbol("Length", point.Y);
            var zString = deviceSource.Host.FormatWithSymbol("Length", point.Z);
            // "0.0" rounds to one decimal using the current culture's separator. Example: 93.46
            // gives "93.5".
            var dbString = value.ToString("0.0");

            // Placeholders 0–2 take X, Y and Z, 3 takes the value and 4 takes "dB". A format
            // string that uses an index above 4 throws FormatException.
            return string.Format(positionWithSplFormat, xString, yString, zString, dbString, "dB");
        }

        public string FormatCoordinatesWithValue(s4co.Point2D point, double value)
        {
            var xString = deviceSource.Host.FormatWithSymbol("Length", point.X);
            var yString = deviceSource.Host.FormatWithSymbol("Length", point.Y);
            var dbString = value.ToString("0.0");

            // For the 2D form, placeholders 0–1 take X and Y, 2 the value and 3 "dB".
            return string.Format(xyPositionWithSplFormat, xString, yString, dbString, "dB");
        }

        public string FormatCoordinates(s4co.Point2D point)
        {
            var x = deviceSource.Host.FormatWithSymbol("Length", point.X);
            var y = deviceSource.Host.FormatWithSymbol("Length", point.Y);

            // Only placeholders 0 and 1 are supplied, for X and Y.
            return string.Format(xyPositionFormat, x, y);
        }

        public string FormatPoint(s4co.Point3D point)
        {
            var x = deviceSource.Host.FormatWithSymbol("Length", point.X);
            var y = deviceSource.Host.FormatWithSymbol("Length", point.Y);
            var z = deviceSource.Host.FormatWithSymbol("Length", point.Z);

            // Placeholders 0–2 receive X, Y and Z.
            return string.Format(positionFormat, x, y, z);
        }
    }
}
