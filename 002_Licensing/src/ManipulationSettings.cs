/*
 * Shared MEF part holding move and rotation step sizes, loaded from MainForm.Settings2 on
 * construction and written back only when Repaint is called. Width and Height expose these two
 * values, clamp every assignment and raise a change event.
 */
using System;
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class ManipulationSettings : IRepaintable, ISizeNotifier
    {
        private double moveDelta;
        private double rotationDelta;

        public ManipulationSettings()
        {
            moveDelta = MainForm.Settings2.MoveDelta;
            rotationDelta = MainForm.Settings2.RotationDelta;
        }

        public double Width
        {
            get { return moveDelta; }
            set
            {
                // Clamped to 0..100; for example, 150 becomes 100 and -5 becomes 0.
                moveDelta = Math.Max(0, Math.Min(100d, value));
                // Raised on every assignment, even when the clamped value is unchanged.
                EventRunner.EventRaiser.Raise(MoveChanged);
            }
        }

        public double Height
        {
            get { return rotationDelta; }
            set
            {
                // Clamped to between one degree and one full turn in radians; for example, 0
                // becomes about 0.01745 and 10 becomes 2π.
                rotationDelta = Math.Max(Math.PI / 180, Math.Min(Math.PI * 2, value));
                EventRunner.EventRaiser.Raise(RotationChanged);
            }
        }

        public event Action RotationChanged;

        public event Action MoveChanged;

        public void Repaint()
        {
            MainForm.Settings2.MoveDelta = moveDelta;
            MainForm.Settings2.RotationDelta = rotationDelta;
        }
    }
}
