namespace Licensing
{
    /// <summary>
    /// The calculation session of a sound source: its Result holds the levels (Width, Height) that
    /// the two settings buffers give, worked out again whenever the source's processor or either
    /// buffer changes.
    /// </summary>
    internal class SourceEditor : ISession
    {
        private readonly PressureSampleSink sink;

        public SourceEditor(ISoundProject project, s4sin.SignalBuffer widthSettings, s4sin.SignalBuffer heightSettings, ISoundSourceItem source)
        {
            Result = new SizedObject();
            sink = new PressureSampleSink(new ObservedDataObject(source.Parent), widthSettings, heightSettings, Result);
        }

        public SizedObject Result { get; }

        public void Dispose()
        {
            sink.Dispose();
        }
    }
}
