// Stands in for TELVETIX.Base.GeneralSystemReader of the vendor's GLL library, which turns a loaded GLL document
// into a GeneralSystem. This one reads the plain layout described in SystemDocument.cs: Manufacturer, Model and
// Version must be there (Version a number), else TryRead returns false; Kind falls back to Unknown, SubArrays to
// false, Background to 0 and Description to "". Logo lines that are not base64 throw FormatException.
using System;
using System.Globalization;
using System.Linq;
using S3;

namespace TELVETIX.Base
{
    public static class GeneralSystemReader
    {
        public static bool TryRead(SystemDocument document, ref GeneralSystem system)
        {
            string manufacturer = document.GetValue("Manufacturer");
            string model = document.GetValue("Model");
            if (string.IsNullOrEmpty(manufacturer) || string.IsNullOrEmpty(model)
                || !double.TryParse(document.GetValue("Version"), NumberStyles.Float, CultureInfo.InvariantCulture, out double version))
                return false;

            GeneralSystem.SystemKind kind;
            if (!Enum.TryParse(document.GetValue("Kind"), true, out kind))
                kind = GeneralSystem.SystemKind.Unknown;
            bool.TryParse(document.GetValue("SubArrays"), out bool subArrays);
            uint.TryParse(document.GetValue("Background"), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint background);
            SystemLogo logo = new SystemLogo(document.GetValues("Logo").Select(line => new LogoImage(Convert.FromBase64String(line))).ToList());

            system = new GeneralSystem(manufacturer, model, version, document.GetValue("Description") ?? "", kind, subArrays, (int)background, logo);
            return true;
        }
    }
}
