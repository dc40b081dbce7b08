/*
 * Applies a filter transfer function to a single signal after bringing that function onto the
 * input's signal context. The resampled function is cached and rebuilt only when the input context
 * no longer matches or a new transfer function is assigned. Rebuilding passes the source function
 * through the extrapolator for the target context and interpolates it linearly at each point of
 * that context. The extrapolator is saved and loaded after the base filter's data, and the type
 * registers under its own name.
 */
using System.Collections.Generic;
using s4lo;
using Signals;


namespace ProcessorArrays
{
    /// <summary>
    /// This filter processor resamples its transfer function to the sample grid of the input signal before applying it.
    /// It always processes exactly one input signal into one output signal.
    /// </summary>
    public class ResamplingFilterProcessor :  FilterProcessor
    {
        #region Construction and initialisation

        private const string ProcessorTypeName = "BRASATRA.SignalNetwork.SignalProcessors.ResamplingFilter";

        private const string ExtrapolatorKey = "EXTRAP";

        /// <summary>
        /// Holds the transfer function on the last input's context; null means it must be rebuilt
        /// on the next processing call.
        /// </summary>
        private TransferFunction resampledSpectrum;
        private Extrapolator extrapolator;

        /// <remarks>
        /// This constructor is only used during deserialisation. It must not be used by user code!
        /// </remarks>
        private ResamplingFilterProcessor()
        {
        }

        public ResamplingFilterProcessor(TransferFunction spectrum, Extrapolator extrapolator) : base(spectrum)
        {
            this.extrapolator = extrapolator;
        }

        #endregion

        public override string SerializationName => ProcessorTypeName;

        public override TransferFunction TransferFunction
        {
            set
            {
                // Clearing the cache before the base stores the new function forces the next
                // ProcessComplex to resample from it.
                resampledSpectrum = null;
                base.TransferFunction = value;
            }
            get => base.TransferFunction;
        }

        public override bool ProcessComplex(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals)
        {
            // The TransferFunction getter hands out a new copy on every call, so the lock is the
            // filter's own.
            lock (SyncRoot)
            {
                if (inputSignals.Count != 1)
                {
                    return false;
                }

                if (outputSignals.Count != 1)
                {
                    return false;
                }

                outputSignals[0].CopyFrom(inputSignals[0]);
                // Must come before Multiply, which uses the cache this call fills.
                UpdateResampledSpectrum(inputSignals[0].Context);
                outputSignals[0].Multiply(resampledSpectrum);

                return true;
            }
        }

        private void UpdateResampledSpectrum(SignalContext context)
        {
            // The cache is reused while the incoming context matches the one it was built for; a
            // null cache is always rebuilt.
            if (resampledSpectrum != null && resampledSpectrum.Context.Matches(context))
            {
                return;
            }

            Resample(context);
        }
        
        private void Resample(SignalContext context)
        {
            // When the contexts already match, the transfer function is used as is, without
            // interpolation.
            if (TransferFunction.Context.Matches(context))
            {
                resampledSpectrum = TransferFunction;
            }
            else
            {
                // The out value of Unwrap is discarded; only the unwrapped function feeds the
                // extrapolator and then the linear interpolator.
                var sourceSpectrum = TransferFunction.Unwrap(out var _);
                var interpolator = new LinearSpectrumInterpolator(extrapolator.Extend(sourceSpectrum, context));

                resampledSpectrum = new(context);
                // One value is computed per point of the target context, so the cache ends up with
                // the input's context.
                for (var i = 0; i < context.Count; ++i)
                {
                    resampledSpectrum[i] = interpolator.ComplexAt(context[i]);
                }
            }
        }

        public override void Load(IDataStore state, KeyPath prefix, LoadState context)
        {
            base.Load(state, prefix, context);
            
            // Read after the base data, matching the order in which Save writes them.
            extrapolator = (Extrapolator)ColorServices.Read(state, prefix + ExtrapolatorKey, context);
        }

        public override void Save(IDataStore state, KeyPath prefix, SaveState writer)
        {
            base.Save(state, prefix, writer);

            ColorServices.Write((IColorWriter)extrapolator, state, prefix + ExtrapolatorKey, writer);
        }

        public override FormatVersion Descriptor => CurrentVersion;

        private static readonly FormatVersion CurrentVersion = new(1, 0);

        /// <summary>
        /// Registers this type's name and version with its factory, which creates an empty instance
        /// that Load then fills.
        /// </summary>
        internal static void RegisterType2()
        {
            ColorServices.Register(ProcessorTypeName, CurrentVersion, new ColorFactoryDelegate(Create));
        }

        private static IPersistable Create()
        {
            return new ResamplingFilterProcessor();
        }
    }
}
