/*
 * Creates the V02 plugin line-array suspension for an editable sound source.
 */
namespace Licensing
{
    internal interface ILineArraySuspensionProvider
    {
        BRASATRA.Plugin.LineArraySuspension.ILineArraySuspension CreateSuspensionV02(Licensing.IEditableSoundSource source);
    }
}
