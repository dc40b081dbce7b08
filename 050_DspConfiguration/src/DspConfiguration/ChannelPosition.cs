/*
 * Describes where a block may sit in a channel's list: anywhere, at a fixed index counted from the
 * front or the back, or within an index range. The factory methods set the type and the first
 * index, and IsValidAt tests a concrete index against a list length. Save and Load store the two
 * indices and the type as integers under keys appended to the given path. RegisterSchema hands
 * ColorServices the schema name, the version and a factory for an empty instance.
 */
namespace DspConfiguration
{
    using BRASATRA.VirtualDSP.Schema;
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using s4lo;
    using System;


    public class ChannelPosition :
        IPersistable,
        IColorDescribable,
        IColorPersistable,
        IColorWriter
    {
        /// <summary>
        /// firstIndex is the single allowed index for the fixed types and the lower bound for the
        /// range types; secondIndex is read only as the upper bound of a range.
        /// </summary>
        private int firstIndex;
        private int secondIndex;
        private ChannelPositionType positionType;
        private const string FirstIndexKey = ".FirstIndex";
        private const string SecondIndexKey = ".SecondIndex";
        private const string TypeKey = ".Type";
        private const string SchemaNameValue = "BRASATRA.VirtualDSP.Schema.ChannelPosition";
        /// <summary>
        /// The identifier is created with the object and is not part of Save or Load.
        /// </summary>
        private readonly Identifier identifier = new Identifier();
        private static readonly FormatVersion version = new FormatVersion(1, 0);


        private ChannelPosition()
        {
        }


        /// <summary>
        /// A free position passes IsValidAt for every index.
        /// </summary>
        public static ChannelPosition CreateFree()
        {
            return new ChannelPosition
            {
                positionType = ChannelPositionType.Free
            };
        }


        /// <summary>
        /// Same as CreateFixedFromBeginAt(0): only the first index is valid.
        /// </summary>
        public static ChannelPosition CreateFixedFromBegin()
        {
            return new ChannelPosition
            {
                positionType = ChannelPositionType.FixedFromBegin,
                firstIndex = 0
            };
        }


        /// <summary>
        /// Same as CreateFixedFromEndAt(0): only the last index is valid.
        /// </summary>
        public static ChannelPosition CreateFixedFromEnd()
        {
            return new ChannelPosition
            {
                positionType = ChannelPositionType.FixedFromEnd,
                firstIndex = 0
            };
        }


        public static ChannelPosition CreateFixedFromBeginAt(int index)
        {
            return new ChannelPosition
            {
                positionType = ChannelPositionType.FixedFromBegin,
                firstIndex = index
            };
        }


        public static ChannelPosition CreateFixedFromEndAt(int index)
        {
            return new ChannelPosition
            {
                positionType = ChannelPositionType.FixedFromEnd,
                firstIndex = index
            };
        }


        /// <summary>
        /// index counts from zero; count is the length of the list being checked and is used only
        /// by the from-end cases.
        /// </summary>
        public bool IsValidAt(int index, int count)
        {
            switch (positionType)
            {
                case ChannelPositionType.Free:
                    return true;

                case ChannelPositionType.FixedFromBegin:
                    return index == this.firstIndex;

                case ChannelPositionType.FixedFromEnd:
                    // Counts from the back: with count 5 and firstIndex 0 only index 4 passes,
                    // since 5 - 4 - 1 = 0; with firstIndex 1 only index 3 passes.
                    return (count - index - 1) == this.firstIndex;

                case ChannelPositionType.RangeFromBegin:
                    // Both bounds are inclusive.
                    return (index >= this.firstIndex) && (index <= this.secondIndex);

                case ChannelPositionType.RangeFromEnd:
                    // The same inclusive range, measured from the back: with count 6 and bounds 1
                    // to 2, indices 4 and 3 pass.
                    return (count - index - 1 >= this.firstIndex) && (count - index - 1 <= this.secondIndex);

                default:
                    // Reached for any integer outside the five cases, such as an unrecognised
                    // value restored by Load.
                    throw new Exception("Unknown channel position type: " + positionType);
            }
        }


        public Identifier Id => this.identifier;


        public void Load(IDataStore reader, KeyPath path, LoadState context)
        {
            // Missing index keys read as 0.
            reader.Read(path + FirstIndexKey, out this.firstIndex, 0);
            reader.Read(path + SecondIndexKey, out this.secondIndex, 0);
            reader.Read(path + TypeKey, out int typeValue, 0);
            // The cast accepts any integer, so a value outside the enum fails only later, in
            // IsValidAt.
            positionType = (ChannelPositionType)typeValue;
        }


        public void Save(IDataStore writer, KeyPath path, SaveState context)
        {
            writer.Write(path + FirstIndexKey, this.firstIndex);
            writer.Write(path + SecondIndexKey, this.secondIndex);
            writer.Write(path + TypeKey, (int)this.positionType);
        }


        public string SerializationName => SchemaNameValue;


        public FormatVersion Descriptor => version;


        internal static void RegisterSchema()
        {
            // Maps the schema name and version to CreateInstance, whose instance keeps default
            // fields until Load fills them.
            ColorServices.Register(SchemaNameValue, version, new ColorFactoryDelegate(CreateInstance));
        }


        private static IPersistable CreateInstance()
        {
            return new ChannelPosition();
        }
    }
}
