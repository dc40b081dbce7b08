using System;
using System.Collections.Generic;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace RemotingProxies
{
    /// <summary>
    /// This a wrapper class for a remote ISplayableSystem object. This wrapper ensures that the remote ISplayableSystem object's ISplayBoxes are wrapped as well.
    /// </summary>
    public class SplayableSystemProxy : MarshalByRefObject, ISplayableSystem
    {
        /// <summary>
        /// Remote ISplayableSystem object.
        /// </summary>
        private readonly ISplayableSystem wrappedSystem;
        /// <summary>
        /// Wrapper objects for the <see cref="ISplayBox"/> objects contained in the wrapped <see cref="ISplayableSystem"/> object.
        /// </summary>
        private readonly List<SplayBoxProxy> boxWrappers = new List<SplayBoxProxy>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SplayableSystemProxy"/> class around the <see cref="ISplayableSystem"/> object to be wrapped.
        /// </summary>
        /// <param name="system">The <see cref="ISplayableSystem"/> object to be wrapped.</param>
        public SplayableSystemProxy(ISplayableSystem system)
        {
            this.wrappedSystem = system;
        }

        /// <summary>
        /// Gets the first <see cref="ISplayBox"/> objects of the system. Only one is returned, unless the system produces parallel wave fronts.
        /// </summary>
        /// <value>
        /// The first <see cref="ISplayBox"/> objects of the system.
        /// </value>
        public IList<ISplayBox> FirstBoxes
        {
            get
            {
                // Each read builds a fresh list of new wrappers, so two reads never return the
                // same proxy objects; compare boxes by their data, not by reference.
                List<ISplayBox> boxes = new List<ISplayBox>();
                this.boxWrappers.Clear();
                // The remote boxes are wrapped rather than returned directly, so callers in the
                // other domain only ever hold SplayBoxProxy references created on this side.
                foreach (var item in this.wrappedSystem.FirstBoxes)
                {
                    SplayBoxProxy wrap = new SplayBoxProxy(item);
                    // Every wrapper handed out by the latest read is also kept here; the list is
                    // cleared at the start of each read.
                    this.boxWrappers.Add(wrap);
                    boxes.Add(wrap);
                }
                return boxes;
            }
        }

        /// <summary>
        /// Rotate the splayable system about its vertical axis. Degrees must be provided in reference to the initial system configuration. This method has no function for systems without rotation axes.
        /// </summary>
        /// <param name="degrees">The rotation in degrees.</param>
        public void Rotate(double degrees)
        {
            // Passed through unchanged; the angle is absolute against the initial configuration,
            // so calling Rotate(10) twice still gives 10 degrees, not 20.
            this.wrappedSystem.Rotate(degrees);
        }

        /// <summary>
        /// Gets the allowed rotation axis of the system. Use (0,1,0) for horizontal rotation around the y axis. Returns (0,0,0) if the system does not allow for rotation.
        /// </summary>
        /// <value>
        /// The allowed rotation axis.
        /// </value>
        public Vector3 AllowedRotationAxis
        {
            get
            {
                return this.wrappedSystem.AllowedRotationAxis;
            }
        }

        /// <summary>
        /// Gets the orientation of the splayable system (e.g. a line array or a subwoofer) in 3D-space.
        /// </summary>
        /// <value>
        /// The orientation of the system.
        /// </value>
        public Orientation Orientation
        {
            get
            {
                return this.wrappedSystem.Orientation;
            }
        }

        /// <summary>
        /// Gets the official position of the splayable system in 3D-space. 
        /// </summary>
        /// <value>
        /// The position of the speaker system.
        /// </value>
        public Vector3 Position
        {
            get
            {
                return this.wrappedSystem.Position;
            }
        }

        /// <summary>
        /// Gets the handling of tilt angles above or below 180 or -180 degrees. See class <see cref="TiltAngleHandling"/>.
        /// </summary>
        /// <value>
        /// The tilt angle handling.
        /// </value>
        public TiltAngleHandling TiltHandling
        {
            get
            {
                return this.wrappedSystem.TiltHandling;
            }
        }

        /// <summary>
        /// Re-read only dynamic data (orientation and position) from the actual system.
        /// </summary>
        public void RefreshSystem()
        {
            // Only the wrapped system is refreshed; box wrappers read through to their boxes on
            // each access, so they need no refresh of their own.
            wrappedSystem.RefreshSystem();
        }
    }
}
