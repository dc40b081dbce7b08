/*
 * Holds a constant string key for the receiver flag outline colour.
 */
namespace Licensing
{
    internal class ReceiverStyles
    {
        public const string ReceiverFlagOutlineColor = "Receiver_FlagOutlineColor";
    }
}
