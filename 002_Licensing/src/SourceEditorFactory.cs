namespace Licensing
{
    /// <summary>
    /// Makes the calculation session (a <see cref="SourceEditor"/>) of a sound source on its two settings buffers.
    /// </summary>
    internal class SourceEditorFactory : ISessionFactory
    {
        public ISession CreateSession(ISoundProject project, s4sin.SignalBuffer originalSettings, s4sin.SignalBuffer newSettings, ISoundSourceItem soundSource)
        {
            return new SourceEditor(project, originalSettings, newSettings, soundSource);
        }
    }
}
