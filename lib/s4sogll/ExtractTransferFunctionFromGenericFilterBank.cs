using System.ComponentModel.Composition;

namespace s4sogll
{
    /// <summary>
    /// Evaluates a GLL filter bank (its filters, gain and offset) on the 1/24-octave scale of LogScaleFactory.
    /// </summary>
    [Export]
    public class ExtractTransferFunctionFromGenericFilterBank
    {
        public s3.ShortSignal Extract(s3.MixerChannel filterBank)
        {
            return filterBank.Render(s3.LogScaleFactory.Create(s3.LogScaleFactory.LogResolution.TwentyFourthOctave));
        }
    }
}
