/*
 * Message contract: read the full list, supply external messages through a write-only property,
 * and get change notifications.
 */
using System.Collections.Generic;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public interface IMessages
  {
    IList<Message> CompleteMessageList { get; }
    IList<Message> ExternalMessages { set; }
    event MessageListChangedEvent MessageListChanged;
  }
}
