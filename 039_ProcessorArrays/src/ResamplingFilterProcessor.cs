using System.Collections.Generic;
using Serialization;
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
        /// Cache of the spectrum on the last input's grid. It is null when it has to be rebuilt.
        /// </summary>
        private TransferFunction resampledSpectrum;
        private kflk extrapolator;

        /// <remarks>
        /// This constructor is only used during deserialisation. It must not be used by user code!
        /// </remarks>
        private ResamplingFilterProcessor()
        {
        }

        public ResamplingFilterProcessor(TransferFunction spectrum, kflk extrapolator) : base(spectrum)
        {
            this.extrapolator = extrapolator;
        }

        #endregion

        public override string TypeName => ProcessorTypeName;

        public override TransferFunction Spectrum
        {
            set
            {
                // The cache is cleared so that the next processing call resamples the new
                // spectrum.
                resampledSpectrum = null;
                base.Spectrum = value;
            }
            get => base.Spectrum;
        }

        public override bool ProcessComplex(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals)
        {
            // Locks on the current spectrum object, so a call made after a Spectrum change locks a
            // different object.
            lock (Spectrum)
            {
                if (inputSignals.Count != 1)
                {
                    return false;
                }

                if (outputSignals.Count != 1)
                {
                    return false;
                }

                outputSignals[0].uuxu(inputSignals[0]);
                // The spectrum is resampled only when the input grid differs from the cached one.
                UpdateResampledSpectrum(inputSignals[0].nwqv);
                outputSignals[0].uuxu(resampledSpectrum);

                return true;
            }
        }

        private void UpdateResampledSpectrum(SignalContext context)
        {
            if (resampledSpectrum != null && resampledSpectrum.wvvy.tmyg(context))
            {
                return;
            }

            Resample(context);
        }
        
        private void Resample(SignalContext context)
        {
            // When the grids already match, the spectrum is used as is and not copied.
            if (Spectrum.wvvy.tmyg(context))
            {
                resampledSpectrum = Spectrum;
            }
            else
            {
                // The cast assumes the spectrum is of type kfke and throws for other spectrum
                // types.
                var sourceSpectrum = ((kfke)Spectrum).xtpt(out var _);
                var interpolator = new kfny(extrapolator.ypvv(sourceSpectrum, context));

                resampledSpectrum = new(context);
                for (var i = 0; i < context.Count; ++i)
                {
                    // Each point on the target grid is read from the interpolator, so the result
                    // has exactly context.Count values.
                    resampledSpectrum.set_wvwa(i, interpolator.kyew(context.ukvy(i)));
                }
            }
        }

        public override void LoadState(IStateReader state, PrefixPath prefix, ReadContext context)
        {
            base.LoadState(state, prefix, context);
            
            // The extrapolator is read after the base state and under its own "EXTRAP" key, the
            // same order as SaveState.
            extrapolator = (kflk)SerializerHelper.nuxj(state, prefix + ExtrapolatorKey, context);
        }

        public override void SaveState(IStateReader state, PrefixPath prefix, IStateWriter writer)
        {
            base.SaveState(state, prefix, writer);

            SerializerHelper.nuxj((IChildSerializable)extrapolator, state, prefix + ExtrapolatorKey, writer);
        }

        public override SemanticVersion ProcessorVersion => CurrentVersion;

        private static readonly SemanticVersion CurrentVersion = new(1, 0);

        internal static void RegisterType2()
        {
            SerializerHelper.nuxj(ProcessorTypeName, CurrentVersion, new FactoryDelegate(Create));
        }

        private static ISerializable Create()
        {
            return new ResamplingFilterProcessor();
        }
    }
}
