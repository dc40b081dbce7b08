/*
 * Serializable message record holding a MessageType, a category string and text.
 */
using System;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  [Serializable]
  public struct Message
  {
    public MessageType Type;
    public string      Category;
    public string      Text;
  }
}
