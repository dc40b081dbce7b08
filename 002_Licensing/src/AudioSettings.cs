/*
 * Holds the envelope parameters that SelectionConverter passes to FirDesigner.Design: a
 * sample-rate shape, a step count, attack, loop and release. Each setter compares the new value
 * with the stored one. Only when they differ does it store the value and raise a parameterless
 * change event, so listeners redo their work only on real changes. The defaults are 256 steps,
 * attack and release of 1, and looping on.
 */
using Signals;
using System;

namespace Licensing
{
    internal class AudioSettings : IEnvelopeParams
    {
        /// <summary>
        /// Starts from a shape built with 48000; the later setter only accepts shapes whose Hertz
        /// differs.
        /// </summary>
        private SampleRate shape = new SampleRate(48000);

        #region PUBLIC PROPERTIES

        public SampleRate Shape
        {
            get
            {
                return shape;
            }
            set
            {
                // Change is detected on Hertz alone, so a new shape with equal Hertz is discarded,
                // not stored.
                if (value.Hertz != shape.Hertz)
                {
                    shape = value;
                    RaiseShapeChanged();
                }
            }
        }

        public int Steps
        {
            get
            {
                return steps;
            }
            set
            {
                // Assigning 256 over the default of 256 raises nothing; assigning 512 stores it
                // and raises StepsChanged.
                if (value != steps)
                {
                    steps = value;
                    RaiseStepsChanged();
                }
            }
        }

        private int steps = 256;

        public double Attack
        {
            get
            {
                return attack;
            }
            set
            {
                // Doubles are compared exactly, so 1.0 followed by 1.0000001 raises AttackChanged,
                // and NaN never equals itself, so assigning it raises the event every time.
                if (value != attack)
                {
                    attack = value;
                    RaiseAttackChanged();
                }
            }
        }

        private double attack = 1;

        public bool Loop
        {
            get
            {
                return loop;
            }
            set
            {
                if (value != loop)
                {
                    loop = value;
                    RaiseReleaseChanged();
                }
            }
        }

        private bool loop = true;

        public double Release
        {
            get
            {
                return release;
            }
            // Release raises ReleaseChanged only when the stored value actually changes.
            set
            {
                if (value != release)
                {
                    release = value;
                    RaiseReleaseChanged();
                }
            }
        }

        private double release = 1;

        #endregion
        #region PRIVATE METHODS

        void RaiseShapeChanged()
        {
            // The delegate is copied into a local first, so an unsubscription between the null
            // check and the call cannot leave a null delegate to invoke.
            Action shapeChangedCopy;
            shapeChangedCopy = this.ShapeChanged;
            if (shapeChangedCopy != null)
            {
                shapeChangedCopy();
            }
        }

        /// <summary>
        /// Uses the same copy-then-invoke pattern as RaiseShapeChanged.
        /// </summary>
        void RaiseStepsChanged()
        {
            Action stepsChangedCopy;
            stepsChangedCopy = this.StepsChanged;
            if (stepsChangedCopy != null)
            {
                stepsChangedCopy();
            }
        }

        void RaiseAttackChanged()
        {
            Action attackChangedCopy;
            attackChangedCopy = this.AttackChanged;
            if (attackChangedCopy != null)
            {
                attackChangedCopy();
            }
        }

        void RaiseReleaseChanged()
        {
            Action releaseChangedCopy;
            releaseChangedCopy = this.ReleaseChanged;
            if (releaseChangedCopy != null)
            {
                releaseChangedCopy();
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Handlers receive no arguments and must read the new value back from the property.
        /// </summary>
        public event Action ShapeChanged;

        public event Action StepsChanged;

        public event Action AttackChanged;

        public event Action ReleaseChanged;

        #endregion

    }
}
