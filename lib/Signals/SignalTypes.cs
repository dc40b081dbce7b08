using s4lo;

namespace Signals
{
    /// <summary>
    /// Registers the stored signal types with the store's type registry (NetworkInitializer.Register).
    /// </summary>
    public static class SignalTypes
    {
        internal const string GainValueName = "BRASATRA.SignalProc.GainValue";
        internal const string TransferFunctionName = "BRASATRA.SignalProc.TransferFunction";
        internal const string SpectrumName = "BRASATRA.SignalProc.Spectrum";
        internal const string FilterTransferFunctionName = "BRASATRA.SignalProc.FilterTransferFunction";
        internal const string ExtrapolatorName = "BRASATRA.SignalProc.Extrapolator";
        internal const string SampleRateName = "BRASATRA.SignalProc.SampleRate";
        internal const string DecibelLevelName = "BRASATRA.SignalProc.DecibelLevel";
        internal static readonly FormatVersion Version = new FormatVersion(1, 0);

        public static void Register()
        {
            ColorServices.Register(GainValueName, Version, GainValue.Create);
            ColorServices.Register(TransferFunctionName, Version, TransferFunction.Create);
            ColorServices.Register(SpectrumName, Version, Spectrum.Create);
            ColorServices.Register(FilterTransferFunctionName, Version, FilterTransferFunction.Create);
            ColorServices.Register(ExtrapolatorName, Version, Extrapolator.Create);
            ColorServices.Register(SampleRateName, Version, SampleRate.Create);
            ColorServices.Register(DecibelLevelName, Version, DecibelLevel.Create);
            ColorServices.Register(FilterBankProcessor.Name, Version, FilterBankProcessor.Create);
        }
    }
}
