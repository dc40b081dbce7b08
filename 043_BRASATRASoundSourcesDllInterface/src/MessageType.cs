/*
 * Message kinds with implicit values; Ok is zero, so a default Message.Type is Ok.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public enum MessageType
  {
    Ok,
    Warning,
    Error,
    AmplifierLimit,
    FrequencyRangeTransferFunctions,
    HeightLimitTransferFunctions
  }
}
