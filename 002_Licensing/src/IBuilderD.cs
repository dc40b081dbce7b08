/*
 * Builds a disposable message source for sound sources, taking no arguments.
 */
namespace Licensing
{
    internal interface IBuilderD
    {
        Licensing.IDisposableSource CreateSoundSourceMessages();
    }
}
