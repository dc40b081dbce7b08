/*
 * Parameterless handler for IMessages.MessageListChanged; listeners must read the list themselves.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public delegate void MessageListChangedEvent();
}
