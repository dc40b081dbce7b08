/*
 * Builds line-array messages for one editable sound source and returns a disposable source.
 */
namespace Licensing
{
    internal interface IBuilderF
    {
        Licensing.IDisposableSource CreateLineArrayMessages(Licensing.IEditableSoundSource source);
    }
}
