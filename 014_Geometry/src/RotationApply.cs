namespace Geometry
{
    public partial class Rotation
    {
        /// <summary>
        /// Rotates the point: q·p·q*.
        /// </summary>
        public Vector3 Offset(Vector3 point)
        {
            return (_quaternion * new DualNumber(0, point) * _quaternion.Conjugate).Vector;
        }

        /// <summary>
        /// Undoes Offset: q*·p·q.
        /// </summary>
        public Vector3 Subtract(Vector3 point)
        {
            return (_quaternion.Conjugate * new DualNumber(0, point) * _quaternion).Vector;
        }
    }
}
