/*
 * Exported holder for two positive scale factors that both start at 100; each factor raises its
 * own event only when its value actually changes.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel.Composition;

    [Export]
    internal class ChartScale : IMotionInput
    {
        private double scaleX = 100.0d;
        private double scaleY = 100.0d;

        public double ScaleX
        {
            get => this.scaleX;
            set
            {
                // Zero and negative values are rejected before any state changes, so a failed set
                // keeps the old value and raises nothing.
                if (value <= 0.0d)
                {
                    throw new ArgumentException();
                }

                // Exact equality is checked, so writing the value that is already stored raises no
                // event.
                if (value == this.scaleX)
                {
                    return;
                }

                this.scaleX = value;
                this.RaiseScaleXChanged();
            }
        }
        public double ScaleY
        {
            get => this.scaleY;
            set
            {
                // Same rule as ScaleX: only values above zero are accepted.
                if (value <= 0.0d)
                {
                    throw new ArgumentException();
                }

                if (value == this.scaleY)
                {
                    return;
                }

                this.scaleY = value;
                this.RaiseScaleYChanged();
            }
        }
        public event Action ScaleXChanged;
        public event Action ScaleYChanged;
        private void RaiseScaleXChanged()
        {
            this.ScaleXChanged?.Invoke();
        }
        private void RaiseScaleYChanged()
        {
            this.ScaleYChanged?.Invoke();
        }
    }
}
