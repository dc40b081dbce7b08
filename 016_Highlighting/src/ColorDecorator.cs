/*
 * Supplies a highlight color for each state by passing one stored base color and the state to a
 * strategy object. It also writes itself to, and reads itself from, a key-value data store. Save
 * and Load use the same key suffixes appended to the caller's path, so both must change together.
 * The strategy is persisted through ColorServices under its own sub-path, and the color is stored
 * as four separate integer channels.
 */
namespace Highlighting
{
    using S4.Core;
    using s4lo;
    using System.Drawing;

    // a highlightcolor decorator that can be dependent on a highlight strategy instead of the mode.
    public class ColorDecorator : IStateColors, IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        /// <summary>
        /// These suffixes are appended to the path given to Load and Save, which keeps this
        /// object's entries under that path.
        /// </summary>
        private const string StrategyKey = "_strategy";
        private const string AlphaKey = "_color.A";
        private const string RedKey = "_color.R";
        private const string GreenKey = "_color.G";
        private const string BlueKey = "_color.B";
        public const string TypeName = "BRASATRA.Drawing.HighlightColorDecorator";

        // construct an instance of this class with the given color and strategy.
        public ColorDecorator(Color color, IHighlightStrategy strategy)
        {
            this.color = color;
            this.strategy = strategy;
        }

        [System.Runtime.CompilerServices.IndexerName("TheHighlightState")]
        public Color this[HighlightState highlightState]
        {
            get
            {
                // The result depends wholly on the strategy, so a null strategy makes every lookup
                // throw.
                return this.strategy.Apply(this.color, highlightState);
            }
        }

        /// <summary>
        /// A fresh ObjectId is made for each instance and is not saved, so a loaded object gets a
        /// new Id.
        /// </summary>
        public ObjectId Id => id;

        public string SerializationName => TypeName;

        public FormatVersion Descriptor => CurrentVersion;

        public void Load(
            IDataStore store,
            KeyPath path,
            LoadState context)
        {
            // The strategy is read before the channels and replaces the one given to the
            // constructor.
            this.strategy = (IHighlightStrategy)ColorServices.Read(
                store,
                path + StrategyKey,
                context);

            // Each channel defaults to 0 when missing, so a store without color keys yields
            // transparent black (0,0,0,0).
            store.Read(
                path + AlphaKey,
                out int a,
                0);

            store.Read(
                path + RedKey,
                out int r,
                0);

            store.Read(
                path + GreenKey,
                out int g,
                0);

            store.Read(
                path + BlueKey,
                out int b,
                0);

            this.color = Color.FromArgb(
                a,
                r,
                g,
                b);
        }

        public void Save(
            IDataStore store,
            KeyPath path,
            SaveState context)
        {
            // The cast throws InvalidCastException if the strategy does not also implement
            // IColorWriter.
            ColorServices.Write(
                (IColorWriter)this.strategy,
                store,
                path + StrategyKey,
                context);
            
            // Channels are widened from byte to int, so Load always reads back values within
            // Color.FromArgb's 0 to 255 range.
            store.Write(
                path + AlphaKey,
                (int)this.color.A);

            store.Write(
                path + RedKey,
                (int)this.color.R);

            store.Write(
                path + GreenKey,
                (int)this.color.G);

            store.Write(
                path + BlueKey,
                (int)this.color.B);
        }

        private Color color;
        private IHighlightStrategy strategy;
        readonly ObjectId id = new ObjectId();
        public static readonly FormatVersion CurrentVersion = new FormatVersion(1, 0);
    }
}
