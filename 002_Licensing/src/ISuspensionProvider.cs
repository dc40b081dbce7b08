/*
 * Creates plugin line-array suspension for an editable sound source.
 */
namespace Licensing
{
    internal interface ISuspensionProvider
    {
        BRASATRA.Plugin.LineArraySuspension.ILineArraySuspension CreateSuspension(Licensing.IEditableSoundSource source);
    }
}
