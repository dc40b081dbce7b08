/*
 * Supplies a highlight color for each state by sampling a shared color source at one fixed
 * position. The position and the source are written to, and read from, a key-value store under the
 * caller's path. The source is persisted through ColorServices. Save and Load handle position
 * first and source second, and they use the same keys.
 */
namespace Highlighting
{
    using S4.Core;
    using s4lo;
    using System.Drawing;

    public class GradientHighlight : IStateColors, IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        private const string TypeName = "BRASATRA.Drawing.HighlightColorFromGradient";
        private const string GradientKey = "gradient";
        private const string PositionKey = "gradientPos";

        // construct an instance of this class with the given gradient and position.
        public GradientHighlight(IHighlightColorSource gradient, double position)
        {
            this.gradient = gradient;
            this.gradientPos = position;
        }

        [System.Runtime.CompilerServices.IndexerName("TheHighlightState")]
        public Color this[HighlightState state]
        {
            get
            {
                // The same position is used for every state, so any variation between states comes
                // from the color source.
                return gradient.GetColor(
                    state,
                    gradientPos);
            }
        }

        /// <summary>
        /// A new ObjectId is created per instance and is not saved, so Load does not restore it.
        /// </summary>
        public ObjectId Id => id;

        public string SerializationName => TypeName;

        public FormatVersion Descriptor => CurrentVersion;

        // carry out some initialization after deserialization.
        public void Load(
            IDataStore store,
            KeyPath path,
            LoadState context)
        {
            // Reads directly into the field and falls back to 0.0 when the key is absent.
            store.Read(
                path + PositionKey,
                out this.gradientPos,
                0.0);

            // Replaces the constructor's source with whatever object ColorServices reconstructs
            // from the sub-path.
            this.gradient = (IHighlightColorSource)ColorServices.Read(
                store,
                path + GradientKey,
                context);
        }

        public void Save(
            IDataStore store,
            KeyPath path,
            SaveState context)
        {
            store.Write(
                path + PositionKey,
                this.gradientPos);

            // The cast throws InvalidCastException if the source does not also implement
            // IColorWriter.
            ColorServices.Write(
                (IColorWriter)this.gradient, 
                store, 
                path + GradientKey,
                context);
        }

        private IHighlightColorSource gradient;
        private double gradientPos;
        readonly ObjectId id = new ObjectId();
        private static readonly FormatVersion CurrentVersion = new FormatVersion(1, 0);
    }
}
