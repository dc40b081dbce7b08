/*
 * Wraps a library-backed system definition. The constructor parses the source's data into a
 * license definition and, according to the source's system type, builds exactly one block:
 * loudspeaker, cluster or line array. SystemData and the Build methods read whichever block was
 * built; for the other types they return null. The display color comes from the definition's
 * background color with alpha forced to fully opaque, and is cached after the first read. All five
 * text tags are empty strings, unlike the other system items, which read them from the definition.
 */
using System.Drawing;

using Licensing;

using eaba;

using s4sogll;

using BRASATRA.Focus.Model;
using BRASATRA.SoundSources;

namespace Licensing
{
    class LibrarySystemItem : SystemItemBase, IGraphicItem
    {
        public override Color DisplayColor
        {
            get
            {
                // Color's default value is empty, and a color made by FromArgb is not, so after
                // the first read this returns the cached value.
                if (!displayColor.IsEmpty)
                {
                    return displayColor;
                }

                Color background = Color.FromArgb(SystemData.BackgroundColor);

                // Alpha is always set to 255 here, even when the RGB part is zero. For example,
                // background 0x00336699 gives 0xFF336699.
                displayColor = Color.FromArgb(0xff, background.R, background.G, background.B);

                return displayColor;
            }
        }

        public override string NameText => "";

        public override string ModelCode => "";

        public override string VersionTag => "";

        public override string GroupTag => "";

        public override string CategoryTag => "";

        public override License SystemData
        {
            get
            {
                // The license itself is not stored. Each read returns the definition held by the
                // one block the constructor built.
                switch (SystemType)
                {
                    case SystemDefinitionType.Cluster:
                        return cluster.Definition;
                    case SystemDefinitionType.Linearray:
                        return linearray.Definition;
                    case SystemDefinitionType.Loudspeaker:
                        return loudspeaker.Definition;
                }
                return null;
            }
        }

        public ILibrary Library => library;

        internal ILibrary InternalLibrary => library;

        public s4sogll.LoudspeakerSource BuildLoudspeaker()
        {
            // Returns null unless the constructor built a loudspeaker block; the other two Build
            // methods behave the same way for their own types.
            return loudspeaker?.CreateSource();
        }

        public ClusterSource BuildCluster()
        {
            return cluster?.CreateSource();
        }

        public LinearraySource BuildLinearray()
        {
            return linearray?.CreateSource();
        }

        private Color displayColor;

        readonly ILibrary library;
        readonly EngineHandle loudspeaker;
        readonly ClusterBlock cluster;
        readonly LinearrayBlock linearray;

        public LibrarySystemItem(ILibrary library, IMediaInfo source) : base(source)
        {
            this.library = library;
            // Throws before any parsing when the source has no data, so a constructed item always
            // has a parsed definition.
            if (source.Data == null)
            {
                throw new System.InvalidOperationException();
            }

            License a = SystemDefinitionService.GetOrParseDefinition(source.Data);
            SourceBuilder builder = new SourceBuilder();

            // SystemType reads the source that the base constructor has already stored, so it is
            // available here.
            switch (SystemType)
            {
                case SystemDefinitionType.Loudspeaker:
                    loudspeaker = builder.CreateLoudspeaker(a);
                    break;
                case SystemDefinitionType.Cluster:
                    cluster = builder.CreateCluster(a);
                    break;
                case SystemDefinitionType.Linearray:
                    linearray = builder.CreateLinearray(a);
                    break;
            }

            // Only a full license makes the item active. The base constructor starts it inactive,
            // and trial licenses are not accepted here.
            IsActive = a.HasLevel(LicenseFlags.LicenseLevel.Full);
        }
    }
}
