/*
 * Creates plugin line-array elements for an editable sound source.
 */
namespace Licensing
{
    internal interface ILineArrayElementsProvider
    {
        BRASATRA.Plugin.LineArrayElements.ILineArrayElements CreateElements(Licensing.IEditableSoundSource source);
    }
}
