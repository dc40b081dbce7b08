namespace s4vd
{
    /// <summary>
    /// The settings of one channel, one object a parameter kind.
    /// </summary>
    public class ChannelParameters
    {
        private readonly FirSettings fir;
        private readonly DelaySettings delay;

        public ChannelParameters(FirSettings fir, DelaySettings delay)
        {
            this.fir = fir;
            this.delay = delay;
        }

        /// <summary>
        /// The settings of the kind asked for (FirSettings for FIR, DelaySettings for DELAY).
        /// </summary>
        public dynamic getParam(DSPParams kind)
        {
            return kind == DSPParams.FIR ? (object)fir : delay;
        }
    }
}
