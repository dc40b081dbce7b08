/*
 * Adapts a Channel into an audio processor that has inputs but no outputs. The input list is
 * rebuilt from a NoInputTracker whenever a channel is set and again each time the tracker
 * finishes, and ProjectChanged is raised after every rebuild. Configure and QueryResponse map an
 * input to its row and channel through the tracker entries and ask the channel for radiated or
 * transferred responses, holding the tracker's tag lock throughout. Both processing calls throw,
 * and persistence reads and writes only the input list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using eaba;
using S4.Core;
using s3;
using s4lo;
using ProcessorArrays;
using Signals;
using s4sogll;

namespace Licensing
{
    class SoundSourceProcessor : IAudioProject, IProcessor, s4lo.IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        private const string ProcessorTypeName = "S4.Focus.Model.SoundSourceProcessor";
        private const string InputsKey = "Inputs";

        /// <summary>
        /// DEF filename when no input selected.
        /// </summary>
        public const string NoInputName = "noinput";

        /// <summary>
        /// Replaced as a whole by RefreshInputs and Load, never edited in place.
        /// </summary>
        private List<Input> inputs;
        private Channel channel;
        /// <summary>
        /// Recreated on every SetChannel; its Tag object is the lock shared by the input view, the
        /// queries and the refresh.
        /// </summary>
        private NoInputTracker tracker;

        /// <summary>
        /// Called only by the factory in RegisterProcessor, which leaves the fields for Load and
        /// Attach to fill.
        /// </summary>
        private SoundSourceProcessor() { }

        public SoundSourceProcessor(Channel def)
        {
            inputs = new List<Input>();
            SetChannel(def);
        }

        /// <summary>
        /// Retrieve ordered list of available sound source inputs
        /// </summary>
        public IList<Input> InputPorts
        {
            get
            {
                // The view wraps the list present at this moment, and a later refresh assigns a
                // new list, so an older view keeps showing the old inputs.
                lock (tracker.Tag)
                {
                    return inputs.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Always empty, since the source has no outputs.
        /// </summary>
        public IList<Output> OutputPorts
        {
            get
            {
                return new List<Output>().AsReadOnly();
            }
        }

        private readonly ObjectId identifier = new ObjectId();

        /// <summary>
        /// Object id (unique string used in save files etc.)
        /// </summary>
        public ObjectId Id
        {
            get
            {
                return identifier;
            }
        }

        private static readonly FormatVersion CurrentVersion = new FormatVersion(1, 0);

        /// <summary>
        /// Object identifier (to be set once at construction and not changed afterwards)
        /// </summary>
        public string SerializationName
        {
            get
            {
                return ProcessorTypeName;
            }
        }

        /// <summary>
        /// Object version (incremented for changes to object behaviour)
        /// </summary>
        public FormatVersion Descriptor
        {
            get
            {
                return CurrentVersion;
            }
        }

        /// <summary>
        /// Raised when usability of processor has changed.
        /// Processors can become unusable as a result of configuration changes elsewhere in the system.
        /// </summary>
        public event System.Action ProjectChanged;

        /// <summary>
        /// For each point, swaps the axes to (y, -x, z) and asks the channel for the radiated
        /// response. It turns the level and phase arrays into complex values, with magnitude
        /// exp(level·ln10/20) and phase shifted by -2π·f·delay, then multiplies by the given
        /// spectrum. The result and its delay go to the same index of measuredsignals and losses,
        /// so both arrays must be at least as long as points.
        /// </summary>
        public void Configure(Input input, EventRunner.Point3D[] points, TransferFunction spectrum, AirMedium interval, bool passive, TransferFunction[] measuredsignals, double[] losses)
        {
            lock (tracker.Tag)
            {
                // First throws when the input has no tracker entry.
                IRoutingEntry forrow = tracker.Entries.First(entry => entry.Source == input);
                int row = forrow.Index;
                int column = forrow.Channel;
                SampledScale dimension = BandSpacing.ToBandSpec(spectrum.Context);
                double[] atten = new double[spectrum.Context.Count];
                double[] phaser = new double[spectrum.Context.Count];
                double[] xArg = new double[spectrum.Context.Count];
                double[] yArg = new double[spectrum.Context.Count];
                double[] temp0 = new double[spectrum.Context.Count];
                double[] temp1 = new double[spectrum.Context.Count];
                SampledScale origin = new SampledScale(0, 0, 0);
                double curSPL = 0.0;

                for (int i = 0; i < points.Length; ++i)
                {
                    s3.Point3D position = new s3.Point3D(points[i].Y, -points[i].X, points[i].Z);
                    FrequencyResponse incEvalVec;
                    double incEvalDelayS;
                    channel.Radiate(row, column, position, interval, passive, dimension, out incEvalVec, out incEvalDelayS);
                    incEvalVec.Get(out origin, out temp0, out temp1, out curSPL);

                    // Adds the fourth value from Get to the radiation delay; the sum is stored in
                    // losses and drives the phase shift below.
                    double delayS = (curSPL + incEvalDelayS);
                    losses[i] = delayS;
                    TransferFunction measured = new TransferFunction(spectrum.Context);

                    for (int j = 0; j < measured.Context.Count; ++j)
                    {
                        // Copies the frequency axis so it can be scaled in place into phase values
                        // without changing the context.
                        phaser[j] = measured.Context[j];
                    }
                    // Each frequency f becomes -2π·f·delay; 1000 Hz with a 1 ms delay gives -2π
                    // radians.
                    Yeppp.Core.Multiply_IV64fS64f_IV64f(phaser, 0, -delayS * 2 * System.Math.PI, phaser.Length);
                    // This is the same array as phaser, not a copy.
                    double[] phase = phaser;
                    Yeppp.Core.Add_IV64fV64f_IV64f(temp1, 0, phase, 0, temp1.Length);

                    // Turns decibels into a natural exponent: 20 dB times 0.05·ln10 gives ln10, so
                    // the exp below yields a factor of 10.
                    Yeppp.Core.Multiply_IV64fS64f_IV64f(temp0, 0, DecibelToExponent, temp0.Length);
                    Yeppp.Math.Exp_V64f_V64f(temp0 , 0, atten, 0, temp0.Length);
                    Yeppp.Math.Cos_V64f_V64f(temp1, 0, xArg, 0, temp1.Length);
                    Yeppp.Math.Sin_V64f_V64f(temp1, 0, yArg, 0, temp1.Length);
                    // Scaling cos and sin by the magnitude gives the real and imaginary parts.
                    Yeppp.Core.Multiply_IV64fV64f_IV64f(xArg, 0, atten, 0 , xArg.Length);
                    Yeppp.Core.Multiply_IV64fV64f_IV64f(yArg, 0, atten, 0, yArg.Length);
                    for (int j = 0; j < measured.Length; ++j)
                    {
                        measured[j] = new System.Numerics.Complex(xArg[j], yArg[j]);
                    }
                    measured.Multiply(spectrum);
                    measuredsignals[i] = measured;
                }
            }
        }

        /// <summary>
        /// Converts the input spectrum to decibel levels and runs a channel transfer for the
        /// input's row and channel. It returns the smallest difference between the transfer and
        /// input levels across the bands, and always sets foundsomething to true.
        /// </summary>
        public ResponseQuery QueryResponse(Input request, ComplexSignal input, out bool foundsomething)
        {
            lock (tracker.Tag)
            {
                IRoutingEntry forrow = tracker.Entries.First(entry => entry.Source == request);
                int row = forrow.Index;
                int[] column = new int[] { forrow.Channel };
                SampledScale dimension = BandSpacing.ToBandSpec(input.Context);
                AdditivePeakFilter rez = new AdditivePeakFilter(dimension);
                FilteredSpectrum inputif = ((FilteredSpectrum)input);
                double[] inputfreqs = new double[inputif.Length];
                for (int i = 0; i < inputif.Length; ++i)
                    inputfreqs[i] = new DecibelLevel(inputif[i], new GainValue(1.0)).Level;
                rez.SetDecibel(dimension, inputfreqs);
                SpectrumContext lnrt = new SpectrumContext(rez);
                AdditivePeakFilter H, xfer;
                double delayS, apex;
                channel.Transfer(row, column, false, dimension, lnrt, out H, out xfer, out delayS, out apex);
                foundsomething = true;
                SampledScale slot;
                double[] value;
                double[] frequenciesZ;
                xfer.GetDecibel(out slot, out value);
                rez.GetDecibel(out slot, out frequenciesZ);
                // Starts at the largest double so the first band always replaces it; with no bands
                // the result stays at that value.
                var dipFreq = new DecibelLevel(double.MaxValue);
                for (int i = 0; i < value.Length; ++i)
                {
                    DecibelLevel thisfreq = new DecibelLevel(value[i] - frequenciesZ[i]);
                    if (thisfreq.Level < dipFreq.Level) dipFreq = thisfreq;
                }
                return new ResponseQuery(dipFreq.Level);
            }
        }


        public bool ProcessComplex(IList<SignalVector> input, IList<SignalVector> output)
        {
            throw new System.Exception("Soundsource has no output -> cannot process spectra");
        }

        public bool ProcessComplex(IList<ComplexSignal> input, IList<ComplexSignal> output)
        {
            throw new System.Exception("Soundsource has no output -> cannot process spectra");
        }

        public void Load(IDataStore reader, KeyPath key, s4lo.LoadState context)
        {
            // Replaces the list, whereas Save writes the existing one.
            inputs = new List<Input>();
            // Reads from key plus "Inputs", the same key Save writes.
            ColorServices.Read(inputs, reader, key + InputsKey, context);
        }

        public void Save(IDataStore reader, KeyPath key, SaveState data)
        {
            ColorServices.Write(inputs, reader, key + InputsKey, data);
        }

        /// <summary>
        /// Change stored def file
        /// </summary>
        public void Attach(Channel val)
        {
            // Rebuilds the tracker and the input list for the new channel.
            SetChannel(val);
        }

        /// <summary>
        /// Builds a new tracker for the channel and refreshes the inputs once right away. It then
        /// subscribes RefreshInputs to the tracker's Finished event so that later tracker runs
        /// rebuild the list too.
        /// </summary>
        private void SetChannel(Channel def)
        {
            channel = def;
            tracker = new NoInputTracker(channel);
            RefreshInputs();
            tracker.Finished += RefreshInputs;
        }

        private void NotifyProjectChanged()
        {
            EventRaiser.Raise(ProjectChanged);
        }

        /// <summary>
        /// Builds the list under the tracker lock but raises the change event after the lock is
        /// released.
        /// </summary>
        private void RefreshInputs()
        {
            lock (tracker.Tag)
            {
                // Every entry is cast to TrackedItem, and the entry order sets the order of
                // InputPorts.
                inputs = tracker.Entries.Cast<TrackedItem>().Select(item => item.Source).ToList();
            }
            NotifyProjectChanged();
        }

        /// <summary>
        /// Lets the persistence layer create empty instances from the type name and version 1.0.
        /// </summary>
        internal static void RegisterProcessor()
        {
            ColorServices.Register(ProcessorTypeName, CurrentVersion, ()=>new SoundSourceProcessor());
        }

        /// <summary>
        /// Returns the row index for the input; First throws when the input is unknown.
        /// </summary>
        public int GetStartIndex(Input input)
        {
            return tracker.Entries.First(entry => entry.Source == input).Index;
        }

        /// <summary>
        /// Returns the channel column for the input, the same field Configure and QueryResponse
        /// read.
        /// </summary>
        public int GetEndIndex(Input input)
        {
            return tracker.Entries.First(entry => entry.Source == input).Channel;
        }

        /// <summary>
        /// ln(10)/20, about 0.1151, turns a decibel level into a natural exponent for amplitude.
        /// </summary>
        private static readonly double DecibelToExponent = 0.05 * System.Math.Log(10);
    }
}
