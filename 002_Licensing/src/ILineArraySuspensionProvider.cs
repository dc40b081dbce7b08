namespace Licensing
{
    internal interface ILineArraySuspensionProvider
    {
        /// <summary>
        /// Creates the version 02 suspension access for a source.
        /// </summary>
        BRASATRA.Plugin.LineArraySuspension_v02.ILineArraySuspension_v02 CreateSuspensionV02(Licensing.IEditableSoundSource source);
    }
}
