/*
 * Holds the name, input id, delay, gain and filter of one input channel as fixed values set at
 * construction.
 */
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace Licensing
{
    class InputChannel : IInputChannel
    {
        private readonly string name;
        private readonly ulong inputId;
        /// <summary>
        /// Typed as DelayChannel rather than IDelay so that Release can detach it from its source.
        /// </summary>
        private readonly DelayChannel delay;
        private readonly IGain gain;
        private readonly IFilter filter;

        public InputChannel(string name, ulong inputId, DelayChannel delay, IGain gain, IFilter filter)
        {
            this.name = name;
            this.inputId = inputId;
            this.delay = delay;
            this.gain = gain;
            this.filter = filter;
        }

        /// <summary>
        /// Call this when the channel is dropped so that its delay stops listening to its source.
        /// </summary>
        public void Release()
        {
            delay.Detach();
        }

        public IDelay Delay => delay;

        public IFilter Filter => filter;

        public IGain Gain => gain;

        public string Name => name;

        public ulong SoundSourceInputId => inputId;
    }
}
