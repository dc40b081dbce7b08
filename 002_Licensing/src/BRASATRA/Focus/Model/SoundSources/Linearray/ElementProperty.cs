/*
 * Identifiers for an element's gain-related, box type label and input configuration properties.
 */
namespace BRASATRA.Focus.Model.SoundSources.Linearray
{
    internal enum ElementProperty
    {
        HasGain,
        IsGainSetable,
        Gain,
        BoxTypeLabel,
        InputConfig
    }
}
