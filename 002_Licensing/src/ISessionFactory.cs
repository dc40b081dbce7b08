namespace Licensing
{
    internal interface ISessionFactory
    {
        /// <summary>
        /// Takes both original and new settings for one sound source.
        /// </summary>
        Licensing.ISession CreateSession(Licensing.ISoundProject project, s4sin.ISoundSourceSettings originalSettings, s4sin.ISoundSourceSettings newSettings, Licensing.ISoundSourceItem soundSource);
    }
}
