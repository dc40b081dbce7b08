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
            ColorServices.ymli(GainValueName, Version, GainValue.Create);
            ColorServices.ymli(TransferFunctionName, Version, TransferFunction.Create);
            ColorServices.ymli(SpectrumName, Version, Spectrum.Create);
            ColorServices.ymli(FilterTransferFunctionName, Version, FilterTransferFunction.Create);
            ColorServices.ymli(ExtrapolatorName, Version, kflk.Create);
            ColorServices.ymli(SampleRateName, Version, SampleRate.Create);
            ColorServices.ymli(DecibelLevelName, Version, DecibelLevel.Create);
            ColorServices.ymli(tfmd.Name, Version, tfmd.Create);
        }
    }
}
