/*
 * Shows summary figures of an EnergyHistogram and lets the user pick a class width from a combo
 * box. ClassWidths fills the combo from a list of integers, which is stored in the combo's Tag.
 * Each entry is shown as a tenth of its value, and the entry equal to
 * MainForm.Settings2.DistributionClassWidth is preselected. Assigning Histogram selects the entry
 * matching its Delay and repaints the data panel, so ClassWidths must be set before a non-null
 * histogram. A user's choice is written back to the setting, but the updating flag suppresses that
 * while Histogram itself changes the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using S4.Core;
using S3;
using S3.GUI;
using BRASATRA.Focus;
using BRASATRA.Focus.GUI.WinForms;
using BRASATRA.Focus.Model;

namespace Licensing
{
    internal class InfoPanel : UserControl
    {
        private bool updating;
        private EnergyHistogram histogram;
        private IContainer components;
        private ComboBox comboBoxClassWidth;
        private GroupBox groupBoxDistributionInformation;
        private Charting.TransparentPanel panelDistributionData;

        public InfoPanel()
        {
            // Double-buffered user painting keeps the hand-drawn text rows from flickering on
            // repaint.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);

            InitializeComponent();
        }

        public int DefaultWidth
        {
            get
            {
                return 200;
            }
        }

        public EnergyHistogram Histogram
        {
            get
            {
                return histogram;
            }

            set
            {
                if (histogram == value)
                {
                    return;
                }
                SuspendLayout();
                updating = true;
                histogram = value;
                if (histogram != null)
                {
                    // Delay is scaled to the integer units of the list, e.g. 0.5 becomes 5. If no
                    // entry matches, IndexOf gives -1 and the selection is cleared.
                    int classIndex = (comboBoxClassWidth.Tag as List<int>).IndexOf((int)Math.Round(histogram.Delay * 10));

                    if (comboBoxClassWidth.SelectedIndex != classIndex)
                    {
                        comboBoxClassWidth.SelectedIndex = classIndex;
                    }
                }
                // Repaints even when the new histogram is null, so the placeholder text replaces
                // stale figures.
                panelDistributionData.Invalidate();
                updating = false;
                ResumeLayout();
            }
        }

        public List<int> ClassWidths
        {
            get
            {
                return comboBoxClassWidth.Tag as List<int>;
            }

            set
            {
                // Tag is assigned before items are added, so the handler fired by setting
                // SelectedIndex below can already index into the new list.
                comboBoxClassWidth.Tag = value;
                comboBoxClassWidth.BeginUpdate();
                comboBoxClassWidth.Items.Clear();
                if (value != null)
                {
                    for (int i = 0; i < value.Count; i++)
                    {
                        // A stored value of 5 is shown as 0.5 through the localized label format.
                        comboBoxClassWidth.Items.Add(string.Format(Strings.LabelDistributionClassWidth, value[i] * 0.1f));
                        if (value[i] == MainForm.Settings2.DistributionClassWidth)
                        {
                            comboBoxClassWidth.SelectedIndex = i;
                        }
                    }
                }
                comboBoxClassWidth.EndUpdate();
            } 
        }

        private void PanelDistributionData_Paint(object sender, PaintEventArgs e)
        {
            // Rows are spaced one text height apart and start at half a height because each string
            // is centred vertically on y. Values are right-aligned to end at x2, and the extra
            // figures are left-aligned to start there.
            int fs = S3.GUI.Static.GetStringHeight("Xy", Font);
            int y = fs / 2;
            int x1 = 0;
            int x2 = 130;
            using (SolidBrush br = new SolidBrush(ForeColor))
            { 
                if (histogram == null)
                {
                    e.Graphics.DrawString(Strings.Calculating, Font, br, panelDistributionData.ClientSize.Width / 2, panelDistributionData.ClientSize.Height / 2, Static.StringFormatCenterCenter);
                    
                    return;
                }
                e.Graphics.DrawString(Strings.CaptionAverage+":", Font, br, x1, y, Static.StringFormatLeftCenter);                
                e.Graphics.DrawString(string.Format("{0:F1} dB", histogram.Offset), Font, br, x2, y, Static.StringFormatRightCenter);
                e.Graphics.DrawString(string.Format("\u00B1{0:F1}", histogram.Attenuation), Font, br, x2, y, Static.StringFormatLeftCenter);
                y += fs;

                e.Graphics.DrawString(Strings.CaptionAvgStdDev + ":", Font, br, x1, y, Static.StringFormatLeftCenter);
                // The second and third rows show the average plus and minus the Attenuation
                // spread, each followed by StopTime or StartTime as the maximum or minimum.
                e.Graphics.DrawString(string.Format("{0:F1} dB", histogram.Offset + histogram.Attenuation), Font, br, x2, y, Static.StringFormatRightCenter);
                e.Graphics.DrawString(string.Format("("+Strings.CaptionMax+": {0:F1})", histogram.StopTime), Font, br, x2, y, Static.StringFormatLeftCenter);
                y += fs;

                e.Graphics.DrawString(Strings.CaptionAvgMinStdDev + ":", Font, br, x1, y, Static.StringFormatLeftCenter);
                e.Graphics.DrawString(string.Format("{0:F1} dB", histogram.Offset - histogram.Attenuation), Font, br, x2, y, Static.StringFormatRightCenter);
                e.Graphics.DrawString(string.Format("(" + Strings.CaptionMin + ": {0:F1})", histogram.StartTime), Font, br, x2, y, Static.StringFormatLeftCenter);
                // Half a line plus one pixel on each side places the separator midway between the
                // rows.
                y += fs / 2 + 1;

                e.Graphics.DrawLine(Pens.DarkGray, x1, y, panelDistributionData.Width, y);
                y += fs / 2 + 1;

                e.Graphics.DrawString(Strings.CaptionConsidered + ":", Font, br, x1, y, Static.StringFormatLeftCenter);                
                // The share considered is what remains after overflow and underflow: 3 and 2 give
                // 95.0 %.
                e.Graphics.DrawString(string.Format("{0:F1} %", (100-histogram.OverflowEnergy-histogram.UnderflowEnergy)), Font, br, x2, y, Static.StringFormatRightCenter);
                y += fs;

                e.Graphics.DrawString(string.Format("{0:F1} %", histogram.OverflowEnergy), Font, br, x2, y, Static.StringFormatRightCenter);
                // The upper limit lies half a class past Stop: Stop 40 with Delay 0.5 gives 20.25
                // dB.
                e.Graphics.DrawString(string.Format("> {0:F1} dB", (histogram.Stop+0.5f)*histogram.Delay), Font, br, x2, y, Static.StringFormatLeftCenter);
                y += fs;

                e.Graphics.DrawString(string.Format("{0:F1} %", histogram.UnderflowEnergy), Font, br, x2, y, Static.StringFormatRightCenter);
                // The lower limit lies half a class before Start: Start 10 with Delay 0.5 gives
                // 4.75 dB.
                e.Graphics.DrawString(string.Format("< {0:F1} dB", (histogram.Start-0.5f)* histogram.Delay), Font, br, x2, y, Static.StringFormatLeftCenter);
                y += fs / 2 + 1;

                e.Graphics.DrawLine(Pens.DarkGray, x1, y, panelDistributionData.Width, y);
                y += fs / 2 + 1;

                e.Graphics.DrawString(Strings.CaptionDataPoints + ":", Font, br, x1, y, Static.StringFormatLeftCenter);                
                e.Graphics.DrawString("" + histogram.BinCount, Font, br, x2, y, Static.StringFormatRightCenter);

                // Sets the scroll height to just past the last row so every row can be scrolled
                // into view; the width is kept.
                AutoScrollMinSize = new Size(AutoScrollMinSize.Width, y+fs);                
            }
        }

        private void ComboBoxClassWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            // Maps the selected position back to the stored integer width.
            MainForm.Settings2.DistributionClassWidth = (comboBoxClassWidth.Tag as List<int>)[comboBoxClassWidth.SelectedIndex];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InfoPanel));
            comboBoxClassWidth = new ComboBox();
            groupBoxDistributionInformation = new GroupBox();
            panelDistributionData = new Charting.TransparentPanel();
            groupBoxDistributionInformation.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(comboBoxClassWidth, "comboBoxClassWidth");
            comboBoxClassWidth.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxClassWidth.FormattingEnabled = true;
            comboBoxClassWidth.Name = "comboBoxClassWidth";
            comboBoxClassWidth.SelectedIndexChanged += new EventHandler(ComboBoxClassWidth_SelectedIndexChanged);

            groupBoxDistributionInformation.Controls.Add(panelDistributionData);
            groupBoxDistributionInformation.Controls.Add(comboBoxClassWidth);
            resources.ApplyResources(groupBoxDistributionInformation, "groupBoxDistributionInformation");
            groupBoxDistributionInformation.Name = "groupBoxDistributionInformation";
            groupBoxDistributionInformation.TabStop = false;

            resources.ApplyResources(panelDistributionData, "panelDistributionData");
            panelDistributionData.BackColor = Color.Transparent;
            panelDistributionData.Name = "panelDistributionData";
            panelDistributionData.Paint += new PaintEventHandler(PanelDistributionData_Paint);

            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(groupBoxDistributionInformation);
            Name = "PanelDistributionInfo";
            resources.ApplyResources(this, "$this");
            groupBoxDistributionInformation.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
