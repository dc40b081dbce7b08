/*
 * Presents a pose as a transformable mesh builder. Vertices and Faces return the pose's Position
 * and Orientation, and Forward and Inverse call straight through to the pose.
 */
namespace Geometry
{
    internal class PoseView : Geometry.ITransformable, Geometry.IMeshBuilder
    {
        private readonly Geometry.PositionOrientation2 pose;

        public PoseView(Geometry.PositionOrientation2 pose) => this.pose = pose;

        public Geometry.IVertexSource Vertices => pose.Position;
        public Geometry.IVertexHandle Faces => pose.Orientation;

        /// <summary>
        /// Handlers are attached to the pose's own event, so removing one through the view detaches
        /// it from the pose.
        /// </summary>
        public event System.Action Changed
        {
            add
            {
                pose.Changed += value;
            }
            remove
            {
                pose.Changed -= value;
            }
        }

        public Geometry.Vector3 Forward(Geometry.Vector3 point) => pose.Forward(point);

        public Geometry.Vector3 Inverse(Geometry.Vector3 point) => pose.Inverse(point);
    }
}
