/*
 * Describes which FIR tap counts are allowed at one sample rate, either as an inclusive
 * minimum-to-maximum range or as an explicit sorted list, with attenuation and ripple kept
 * alongside. The constructors choose the form, and Allows and LargestTapCount answer queries by
 * switching on it. Save and Load write the sample rate, the form as an integer and only the fields
 * that form uses. RegisterSchema gives ColorServices a factory for the empty instance that Load
 * fills.
 */
namespace DspConfiguration
{
    using BRASATRA.VirtualDSP.Schema;
    using S4.Core;
    using Identifier = S4.Core.ObjectId;
    using s4lo;
    using s4si;

    using System;
    using System.Collections.Generic;
    using System.Linq;


    public class FirLimit :
        IPersistable,
        IColorDescribable,
        IColorPersistable,
        IColorWriter
    {
        /// <summary>
        /// For a range limit validTapCounts stays null, and for a list limit minimumTaps and
        /// maximumTaps stay 0, so ValidTapCounts, MinimumTaps and MaximumTaps are meaningful only
        /// for the matching form.
        /// </summary>
        private int maximumTaps;
        private double ripple;
        private int minimumTaps;
        private SampleRate sampleRate;
        private FIRLimitType limitType;
        private double attenuation;
        private SortedSet<int> validTapCounts;

        private const string SampleRateKey = "SampleRate";
        private const string MinimumTapsKey = "MinimumTaps";
        private const string MaximumTapsKey = "MaximumTaps";
        private const string ValidTapCountListKey = "ValidTapCountList";
        private const string LimitTypeKey = "LimitType";
        private const string SchemaNameValue = "BRASATRA.VirtualDSP.Schema.FIRLimit";
        private static readonly FormatVersion version = new FormatVersion(1, 0);


        public FirLimit(SampleRate sampleRate, int minimumTaps, int maximumTaps, double attenuation, double ripple)
        {
            this.attenuation = attenuation;
            this.ripple = ripple;

            // Bounds of 128 and 32 throw. Equal bounds become a one-element list rather than a
            // range: (rate, 64, 64, ...) allows exactly 64, while (rate, 32, 128, ...) is a range
            // allowing 32 through 128.
            if (minimumTaps > maximumTaps)
            {
                throw new Exception("Cannot create FIR limit with minTaps > maxTaps");
            }

            if (minimumTaps == maximumTaps)
            {
                this.SetSingleTapCount(sampleRate, minimumTaps);
            }
            else
            {
                this.limitType = FIRLimitType.Range;
                this.sampleRate = sampleRate;
                this.minimumTaps = minimumTaps;
                this.maximumTaps = maximumTaps;
            }
        }


        public FirLimit(SampleRate sampleRate, IEnumerable<int> validTapCounts)
        {
            this.limitType = FIRLimitType.List;
            this.sampleRate = sampleRate;
            // The SortedSet sorts and drops duplicates, so { 64, 16, 64, 32 } is kept as 16, 32,
            // 64; an empty input gives a list that allows nothing.
            this.validTapCounts = new SortedSet<int>(validTapCounts);
        }


        public FirLimit(SampleRate sampleRate, int tapCount)
        {
            this.SetSingleTapCount(sampleRate, tapCount);
        }


        private FirLimit()
        {
        }


        public double Attenuation
        {
            get
            {
                return this.attenuation;
            }

            set
            {
                this.attenuation = value;
            }
        }


        public double Ripple
        {
            get
            {
                return this.ripple;
            }

            set
            {
                this.ripple = value;
            }
        }


        public SampleRate SampleRate => this.sampleRate;


        public int MinimumTaps => this.minimumTaps;


        public int MaximumTaps => this.maximumTaps;


        public IEnumerable<int> ValidTapCounts => this.validTapCounts;


        /// <summary>
        /// Returns the last element of the sorted list or the range maximum; for the list 16, 32,
        /// 64 this is 64. An empty list makes Last throw InvalidOperationException, which Load
        /// prevents by rejecting empty lists.
        /// </summary>
        public int LargestTapCount()
        {
            switch (this.limitType)
            {
                case FIRLimitType.List:
                    return this.validTapCounts.Last();

                case FIRLimitType.Range:
                    return this.maximumTaps;

                default:
                    throw new Exception("Unknown limit type: " + this.limitType);
            }
        }


        #region | Private methods |


        private void SetSingleTapCount(SampleRate sampleRate, int tapCount)
        {
            this.limitType = FIRLimitType.List;
            this.sampleRate = sampleRate;
            this.validTapCounts = new SortedSet<int>
                {
                    tapCount
                };
        }
        #endregion


        public bool Allows(int tapCount)
        {
            switch (this.limitType)
            {
                case FIRLimitType.List:
                    return this.validTapCounts.Contains(tapCount);

                case FIRLimitType.Range:
                    // Both range ends are inclusive: the range 32 to 128 allows 32 and 128 but not
                    // 31.
                    return (tapCount >= this.minimumTaps) && (tapCount <= this.maximumTaps);

                default:
                    // Reached when limitType is neither form, for example an integer restored by
                    // Load that matches neither.
                    throw new Exception("Unknown limit type: " + this.limitType);
            }
        }


        internal static void RegisterSchema()
        {
            ColorServices.Register(SchemaNameValue, version, new ColorFactoryDelegate(CreateInstance));
        }


        private static IPersistable CreateInstance()
        {
            return new FirLimit();
        }
        private readonly Identifier identifier = new Identifier();


        public Identifier Id => this.identifier;


        public void Load(IDataStore reader, KeyPath path, LoadState context)
        {
            // A missing rate falls back to the zero-valued default.
            reader.ReadObject<SampleRate>(path + SampleRateKey, out sampleRate, new SampleRate(0d));

            reader.Read(path + LimitTypeKey, out int limitTypeValue, 0);
            // The cast is unchecked, so a value that is neither List nor Range reads no tap data
            // and fails only later, in Allows or LargestTapCount.
            limitType = (FIRLimitType)limitTypeValue;

            if (limitType == FIRLimitType.List)
            {
                validTapCounts = new SortedSet<int>();
                // The set is filled from the stored list; an absent or empty list throws, so every
                // loaded list limit allows at least one count.
                reader.Read(path + ValidTapCountListKey, (ICollection<int>)validTapCounts, (ICollection<int>)new SortedSet<int>());
                if (validTapCounts.Count == 0)
                {
                    throw new Exception("Failed to load FIRLimit (List)");
                }
            }
            else if (limitType == FIRLimitType.Range)
            {
                // Missing bounds read as -1 so that they fail the check below; bounds with the
                // maximum below the minimum also throw, e.g. 128 and 32.
                reader.Read(path + MinimumTapsKey, out minimumTaps, -1);
                reader.Read(path + MaximumTapsKey, out maximumTaps, -1);

                if ((minimumTaps < 0) || (maximumTaps < 0) || (maximumTaps < minimumTaps))
                {
                    throw new Exception("Failed to load FIRLimit (Range)");
                }
            }
        }


        public void Save(IDataStore writer, KeyPath path, SaveState context)
        {
            writer.WriteObject<SampleRate>(path + SampleRateKey, sampleRate);

            writer.Write(path + LimitTypeKey, (int)limitType);
            // Only the fields of the current form are written, mirroring the branches in Load.
            if (limitType == FIRLimitType.List)
            {
                writer.Write(path + ValidTapCountListKey, (ICollection<int>)this.validTapCounts);
            }
            else if (this.limitType == FIRLimitType.Range)
            {
                writer.Write(path + MinimumTapsKey, this.minimumTaps);
                writer.Write(path + MaximumTapsKey, this.maximumTaps);
            }
        }


        public string SerializationName => SchemaNameValue;


        public FormatVersion Descriptor => version;
    }
}
