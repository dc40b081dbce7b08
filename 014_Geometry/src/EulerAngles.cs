namespace Geometry
{
    /// <summary>
    /// Holds the three Euler angles of a rotation.
    /// </summary>
    public class EulerAngles
    {
        /// <summary>
        /// The constructor order is roll, pitch, yaw, which differs from ComposeRotation's theta,
        /// phi, psi parameters.
        /// </summary>
        public EulerAngles(double roll, double pitch, double yaw)
        {
            this.Roll = roll;
            this.Pitch = pitch;
            this.Yaw = yaw;
        }

        /// <summary>
        /// Gets the roll angle.
        /// </summary>
        public double Roll { get; private set; }

        /// <summary>
        /// Gets the pitch angle.
        /// </summary>
        public double Pitch { get; private set; }

        /// <summary>
        /// Gets the yaw angle.
        /// </summary>
        public double Yaw { get; private set; }
    }
}
