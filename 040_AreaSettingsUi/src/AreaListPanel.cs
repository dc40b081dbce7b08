/*
 * Shows column captions above a scrolling panel that stacks per-area editor controls, and sizes
 * itself to fit them. RebuildAreas clears the list and AddArea appends one editor; when called off
 * the UI thread, both do their work there through Invoke. Each change resizes the inner panel to
 * fit its content, and the panel's SizeChanged handler then resizes this control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using S4.SignalNetwork.Objects.Interfaces;

namespace AreaSettingsUi
{
    // Makes area settings editable.
    public class AreaListPanel : UserControl, IAreaSettingsView
    {
        private IContainer components;
        private Label _labelArea;
        private Label _labelAudience;
        private Label _labelAvoid;
        private Label _labelDecay;
        private Panel _panelAreas;

        public AreaListPanel()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, so only later panel resizes, made by
            // UpdatePanelHeight, drive this control's height.
            _panelAreas.SizeChanged += OnPanelAreasSizeChanged;
        }

        // Removes all area setting editors.
        public void RebuildAreas()
        {
            // Invoke blocks until the UI thread has run the delegate, so the list is already empty
            // when this returns.
            if (InvokeRequired)
                Invoke(new MethodInvoker(InvokeClearAreas));
            else
                ClearAreas();
        }

        // Adds an area setting editor.
        public void AddArea(object areaControl)
        {
            if (InvokeRequired)
                Invoke(new MethodInvoker(() => AddAreaControl(areaControl)));
            else
                AddAreaControl(areaControl);
        }

        private void ClearAreas()
        {
            _panelAreas.Controls.Clear();
            UpdatePanelHeight();
        }

        private void AddAreaControl(object areaControl)
        {
            // Any argument that is not a Control throws InvalidCastException here.
            Control control = (Control)areaControl;
            _panelAreas.Controls.Add(control);
            control.Dock = DockStyle.Top;
            UpdatePanelHeight();
        }

        private void UpdatePanelHeight()
        {
            // Top-docked controls stack with the first added lowest, so its Bottom is the stacked
            // height: five 22-pixel editors give 110, while seven give 154, which is capped to
            // 132, and AutoScroll shows the rest.
            if (_panelAreas.Controls.Count > 0)
                _panelAreas.Height = Math.Min(
                    _panelAreas.Controls[0].Bottom, 132);
            else
                _panelAreas.Height = 0;
        }

        private void OnPanelAreasSizeChanged(object sender,
            EventArgs e)
        {
            // The panel starts at y 25, so an empty list leaves this control 28 pixels tall.
            Height = _panelAreas.Bottom + 3;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _labelArea = new Label();
            _labelAudience = new Label();
            _labelAvoid = new Label();
            _labelDecay = new Label();
            _panelAreas = new Panel();
            SuspendLayout();
            // 
            // _labelArea
            // 
            _labelArea.AutoSize = true;
            _labelArea.Location = new Point(12, 9);
            _labelArea.Name = "_labelArea";
            _labelArea.Size = new Size(29, 13);
            _labelArea.TabIndex = 0;
            _labelArea.Text = "Area";
            // 
            // _labelAudience
            // 
            _labelAudience.AutoSize = true;
            _labelAudience.Location = new Point(272, 9);
            _labelAudience.Name = "_labelAudience";
            _labelAudience.Size = new Size(31, 13);
            _labelAudience.TabIndex = 1;
            _labelAudience.Text = "Type";
            _labelAudience.TextAlign = ContentAlignment.TopCenter;
            // 
            // _labelAvoid
            // 
            _labelAvoid.AutoSize = true;
            _labelAvoid.Location = new Point(362, 9);
            _labelAvoid.Name = "_labelAvoid";
            _labelAvoid.Size = new Size(75, 13);
            _labelAvoid.TabIndex = 2;
            _labelAvoid.Text = "Relative Level";
            _labelAvoid.TextAlign = ContentAlignment.TopCenter;
            // 
            // _labelDecay
            // 
            _labelDecay.AutoSize = true;
            _labelDecay.Location = new Point(459, 9);
            _labelDecay.Name = "_labelDecay";
            _labelDecay.Size = new Size(134, 13);
            _labelDecay.TabIndex = 3;
            _labelDecay.Text = "Front-to-Back Level Decay";
            _labelDecay.TextAlign = ContentAlignment.TopCenter;
            // 
            // _panelAreas
            // 
            _panelAreas.AutoScroll = true;
            _panelAreas.Location = new Point(15, 25);
            _panelAreas.Name = "_panelAreas";
            _panelAreas.Size = new Size(574, 16);
            _panelAreas.TabIndex = 4;
            // 
            // AreaSettingsEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_panelAreas);
            Controls.Add(_labelDecay);
            Controls.Add(_labelAvoid);
            Controls.Add(_labelAudience);
            Controls.Add(_labelArea);
            Name = "AreaSettingsEditor";
            Size = new Size(601, 142);
            ResumeLayout(false);
            PerformLayout();
        }

        private void InvokeClearAreas()
        {
            ClearAreas();
        }
    }
}
