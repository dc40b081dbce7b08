using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The FIR export's settings dialog (s4fgi.RulerModel, which the GUI factory hands out; FileExportController shows
    /// it through ModeBinder): the FIR generation settings dialog with the sample rate (SampleRate, SampleRateEdited raised when it is
    /// edited) and the FIR length (Length, LengthEdited); the members it shares with that dialog (SetGainField, SetNormalizeBox,
    /// ShowEditor, Accepted, Cancelled, CloseEditor) are the dialog's own.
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
            sampleRate.ValueChanged += (sender, e) => SampleRateEdited?.Invoke();
            length.ValueChanged += (sender, e) => LengthEdited?.Invoke();
        }

        public event Action SampleRateEdited;

        public event Action LengthEdited;

        public object SampleRate
        {
            get { return sampleRate.Value; }
            set { sampleRate.Value = Convert.ToDecimal(value); }
        }

        public int Length
        {
            get { return (int)length.Value; }
            set { length.Value = value; }
        }
    }
}
