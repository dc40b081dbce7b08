using System;
using System.Collections.Generic;
using BRASATRA.SoundSources.DllInterfaceTypes;

namespace RemotingProxies
{
    /// <summary>
    /// This class wraps a single <see cref="ISplayBox"/> object in order to provide this functionality within a different sandbox (AppDomain.)
    /// </summary>
    public class SplayBoxProxy : MarshalByRefObject, ISplayBox
    {
        private readonly ISplayBox wrappedBox;
        private SplayBoxProxy nextWrapper;

        /// <summary>
        /// Returns a <see cref="SplayBoxProxy"/> object wrapping the given <see cref="ISplayBox"/>.
        /// </summary>
        /// <param name="box">The <see cref="ISplayBox"/> to be wrapped.</param>
        public SplayBoxProxy(ISplayBox box)
        {
            this.wrappedBox=box;
        }

        /// <summary>
        /// Gets the acoustic axis.
        /// </summary>
        /// <value>
        /// The acoustic axis.
        /// </value>
        public Vector3 AcousticAxis
        {
            get
            {
                return this.wrappedBox.AcousticAxis;
            }
          
        }
        /// <summary>
        /// Gets the acoustic center.
        /// </summary>
        /// <value>
        /// The acoustic center.
        /// </value>
        public Vector3 AcousticCenter
        {
            get
            {
                return this.wrappedBox.AcousticCenter;
            }
        }
        /// <summary>
        /// Gets the allowed rotation angles. Being (360.0, 0.0) or an empty array means any angle allowed. Being (360.0, 60.0) means allowed angles from 0 to 360 in steps of 60 degrees, being (45.0, 30.0) means angles from 30 to 45 degrees, etc... Being (360.0, -60.0) means possible angles from 360 to 0 in steps of -60 degrees, i.e. the box can only be rotated counter clockwise.
        /// </summary>
        /// <value>
        /// The allowed rotation angles.
        /// </value>
        public IList<double> AllowedRotationAngles
        {
            get
            {
                return this.wrappedBox.AllowedRotationAngles;
            }
        }
        /// <summary>
        /// Returns true if the box has a SoundSourceLocation assigned.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has a source; otherwise, <c>false</c>.
        /// </value>
        public bool HasSource
        {
            get
            {
                return this.wrappedBox.HasSource;
            }
        }
        /// <summary>
        /// Gets a unique, meaningful, human readable label for the box.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        public string Label
        {
            get
            {
                return this.wrappedBox.Label;
            }
        }
      
        /// <summary>
        /// Gets the next <see cref="ISplayBox"/>.
        /// </summary>
        /// <value>
        /// The next <see cref="ISplayBox"/>.
        /// </value>
        public ISplayBox Next
        {
            get
            {
                // The wrapped box's Next is read twice, once for the null test and once for
                // wrapping, so it is evaluated remotely two times per call.
                if (wrappedBox.Next != null)
                {
                    // A new wrapper is made on every read, so walking the chain twice yields
                    // distinct proxy objects for the same boxes.
                    SplayBoxProxy next = new SplayBoxProxy(wrappedBox.Next);
                    // Only the most recent Next wrapper is kept in this field; an earlier one is
                    // dropped when Next is read again.
                    nextWrapper = next;
                    return next;
                }
                // A null Next marks the last box of the chain, and it is passed on as null rather
                // than wrapped.
                return null;
            }
        }
        /// <summary>
        /// Gets the orientation of the speaker box.
        /// </summary>
        /// <value>
        /// The orientation.
        /// </value>
        public Orientation Orientation
        {
            get
            {
                return this.wrappedBox.Orientation;
            }
        }
        /// <summary>
        /// Gets the official position of the speaker array in 3D-space. It should stay
        ///  constant even if the array gets re-oriented. In fact this is the center
        ///  of the box.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public Vector3 Position
        {
            get
            {
                return this.wrappedBox.Position;
            }
        }
        /// <summary>
        /// Gets the rotation axis.
        /// </summary>
        /// <value>
        /// The rotation axis.
        /// </value>
        public Vector3 RotationAxis
        {
            get
            {
                return this.wrappedBox.RotationAxis;
            }
        }
        /// <summary>
        /// Gets or sets the index in AllowedRotationAngles for the currently used rotation angle.
        /// </summary>
        /// <value>
        /// The index of the rotation.
        /// </value>
        public int RotationIndex
        {
            get
            {
                return this.wrappedBox.RotationIndex;
            }
            set
            {
                // The index is written straight through to the wrapped box; no range check against
                // AllowedRotationAngles is made here.
                this.wrappedBox.RotationIndex=value;
            }
        }
    }
}
