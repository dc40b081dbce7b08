using S4.Core;
using S4.SignalNetwork.Objects.Interfaces;

namespace s4sisigui
{
    /// <summary>
    /// A receiver of an optimisation run at the position of a selected receiver.
    /// </summary>
    public class ReceiverPoint : IReceiverPoint
    {
        public ReceiverPoint(Point3D position)
        {
            Position = position;
        }

        public Point3D Position { get; }
    }
}
