/*
 * Creates a session for a project from original and new signal buffers and a sound source item.
 */
namespace Licensing
{
    internal interface ISessionFactory
    {
        Licensing.ISession CreateSession(Licensing.ISoundProject project, s4sin.SignalBuffer originalSettings, s4sin.SignalBuffer newSettings, Licensing.ISoundSourceItem soundSource);
    }
}
