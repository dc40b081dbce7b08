namespace s4fgwi
{
    /// <summary>Makes the Windows Forms gain, delay and polarity editors of a loudspeaker's filter bank.</summary>
    public class WinFormsGainDelayPolarityEditorViewFactory : s4fgi.GainDelayPolarityEditorViewFactory
    {
        public s4fgi.IGainDelayPolarityEditorView CreateView()
        {
            return new GainDelayPolarityEditorView();
        }
    }
}
