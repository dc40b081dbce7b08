using System;
using System.Windows.Forms;

namespace s4fgwi
{
    /// <summary>
    /// The reduced FIR generation settings dialog that FirBatchSender and ArmoniaTransmitter show (through
    /// StateBinder) before they design and send FIRs: it hosts the gain factor field (SetGainField) and, where normalisation
    /// applies, the normalise box (SetNormalizeBox). ShowEditor shows it; OK raises Accepted, anything else Cancelled; CloseEditor closes it.
    /// </summary>
    public class FirGenerationSettingsEditor : Form, s4fgi.IFirGenerationSettingsEditor
    {
        public FirGenerationSettingsEditor()
        {
            Text = "FIR generation settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(260, 100);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 90, Top = 70 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 175, Top = 70 };
            Controls.AddRange(new Control[] { new Label { Text = "Gain factor", Left = 10, Top = 12, AutoSize = true }, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public event Action Accepted;

        public event Action Cancelled;

        public void SetGainField(object value)
        {
            Host((Control)value, 100, 10);
        }

        public void SetNormalizeBox(object value)
        {
            Host((Control)value, 10, 40);
        }

        public void ShowEditor()
        {
            if (ShowDialog() == DialogResult.OK)
            {
                Accepted?.Invoke();
            }
            else
            {
                Cancelled?.Invoke();
            }
        }

        public void CloseEditor()
        {
            Dispose();
        }

        private void Host(Control field, int left, int top)
        {
            field.Left = left;
            field.Top = top;
            Controls.Add(field);
        }
    }
}
