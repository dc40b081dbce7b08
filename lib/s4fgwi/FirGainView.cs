using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The gain factor field of the FIR generation settings dialog (s4fgi.SteeringModel, which the GUI factory hands
    /// out): aely is its value, fhix is raised when it changes.
    /// </summary>
    public class FirGainView : NumericUpDown, s4fgi.SteeringModel
    {
        public FirGainView()
        {
            DecimalPlaces = 3;
            Increment = 0.1m;
            Minimum = 0;
            Maximum = 1000;
            ValueChanged += (sender, e) => fhix?.Invoke();
        }

        public event Action fhix;

        public double aely
        {
            get { return (double)Value; }
            set { Value = Math.Max(Minimum, Math.Min(Maximum, (decimal)value)); }
        }
    }
}
