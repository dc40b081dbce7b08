using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The gain factor field of the FIR generation settings dialog (s4fgi.SteeringModel, which the GUI factory hands
    /// out): Gain is its value, GainChanged is raised when it changes.
    /// </summary>
    public class FirGainView : NumericUpDown, s4fgi.SteeringModel
    {
        public FirGainView()
        {
            DecimalPlaces = 3;
            Increment = 0.1m;
            Minimum = 0;
            Maximum = 1000;
            ValueChanged += (sender, e) => GainChanged?.Invoke();
        }

        public event Action GainChanged;

        public double Gain
        {
            get { return (double)Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, (decimal)value)); }
        }
    }
}
