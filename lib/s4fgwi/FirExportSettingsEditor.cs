using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The FIR export's settings dialog (s4fgi.RulerModel, which the GUI factory hands out; FileExportController shows
    /// it through ModeBinder): the FIR generation settings dialog with the sample rate (qfpf, qbqu raised when it is
    /// edited) and the FIR length (qfpg, qbqv). vevd hosts the gain factor field, veve the normalise box, vevc shows
    /// it (OK raises qbqw, anything else qbqx), vevf closes it.
    /// </summary>
    public class FirExportSettingsEditor : FirGenerationSettingsEditor, s4fgi.RulerModel
    {
        private readonly NumericUpDown sampleRate = new NumericUpDown { Minimum = 1, Maximum = 1000000, Left = 100, Top = 70 };
        private readonly NumericUpDown length = new NumericUpDown { Minimum = 2, Maximum = 1 << 20, Left = 100, Top = 100 };

        public FirExportSettingsEditor()
        {
            Text = "FIR export settings";
            ClientSize = new System.Drawing.Size(260, 160);
            ((Control)AcceptButton).Top = ((Control)CancelButton).Top = 130;
            Controls.AddRange(new Control[] { new Label { Text = "Sample rate", Left = 10, Top = 72, AutoSize = true }, sampleRate,
                new Label { Text = "FIR length", Left = 10, Top = 102, AutoSize = true }, length });
            sampleRate.ValueChanged += (sender, e) => qbqu?.Invoke();
            length.ValueChanged += (sender, e) => qbqv?.Invoke();
        }

        public event Action qbqw { add { jkkr += value; } remove { jkkr -= value; } }

        public event Action qbqx { add { jkks += value; } remove { jkks -= value; } }

        public event Action qbqu;

        public event Action qbqv;

        public object qfpf
        {
            get { return sampleRate.Value; }
            set { sampleRate.Value = Convert.ToDecimal(value); }
        }

        public int qfpg
        {
            get { return (int)length.Value; }
            set { length.Value = value; }
        }

        public void vevd(object value)
        {
            bdpf(value);
        }

        public void veve(object value)
        {
            bdpg(value);
        }

        public void vevc()
        {
            bdpe();
        }

        public void vevf()
        {
            bdph();
        }
    }
}
