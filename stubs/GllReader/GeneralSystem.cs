// Stands in for TELVETIX.Base.GeneralSystem of the vendor's GLL library: the loudspeaker system that a GLL file
// describes, with the properties the program reads (names, version, kind, sub-array flag, banner colour and logo).
// GeneralSystemReader fills it from the plain layout described in SystemDocument.cs.
namespace TELVETIX.Base
{
    public class GeneralSystem
    {
        public enum SystemKind
        {
            Unknown,
            Cluster,
            LineArray,
            Loudspeaker
        }

        internal GeneralSystem(string manufacturer, string modelName, double version, string description, SystemKind kind, bool subArraysEnabled, int backgroundColor, SystemLogo logo)
        {
            Manufacturer = manufacturer;
            ModelName = modelName;
            Version = version;
            Description = description;
            Kind = kind;
            SubArraysEnabled = subArraysEnabled;
            BackgroundColor = backgroundColor;
            Logo = logo;
        }

        /// <summary>
        /// Takes over another system's properties, for a fuller model read from the same document.
        /// </summary>
        protected GeneralSystem(GeneralSystem other)
            : this(other.Manufacturer, other.ModelName, other.Version, other.Description, other.Kind, other.SubArraysEnabled, other.BackgroundColor, other.Logo)
        {
        }

        public string Manufacturer { get; }

        public string ModelName { get; }

        public double Version { get; }

        public string Description { get; }

        public SystemKind Kind { get; }

        public bool SubArraysEnabled { get; }

        /// <summary>
        /// ARGB, as Color.FromArgb takes it.
        /// </summary>
        public int BackgroundColor { get; }

        public SystemLogo Logo { get; }
    }
}
