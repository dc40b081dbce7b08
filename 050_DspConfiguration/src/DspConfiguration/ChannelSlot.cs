/*
 * Twelve channel slots, Slot0 to Slot11, used for SchemaNode.Slot.
 */
namespace DspConfiguration
{
    public enum ChannelSlot
    {
        Slot0,
        Slot1,
        Slot2,
        Slot3,
        Slot4,
        Slot5,
        Slot6,
        Slot7,
        Slot8,
        Slot9,
        Slot10,
        Slot11,
    }
}
