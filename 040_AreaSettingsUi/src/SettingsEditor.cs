/*
 * Stacks two hosted controls, an area editor above a global editor, in top-docked panels, and
 * keeps its own height equal to their combined height. SetAreaControl and SetGlobalControl each
 * dock the given control into its panel, subscribe to its SizeChanged and apply its current height
 * at once. Later size changes flow through the same handlers into UpdateHeight.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using S4.SignalNetwork.Objects.Interfaces;

namespace AreaSettingsUi
{
    // Makes area and global settings editable.
    public class SettingsEditor : UserControl, ISettingsLayout {
        private Control _globalControl;
        private Control _areaControl;
        private IContainer components;
        private Panel _panelAreaSettings;
        private Panel _panelGlobalSettings;

        // Constructs new instance of this class.
        public SettingsEditor()
        {
            InitializeComponent();
        }

        // Sets the global setting editor.
        public void SetGlobalControl(object control)
        {
            // The argument must be a Control; any other object throws InvalidCastException here.
            _globalControl = (Control)control;
            _panelGlobalSettings.Controls.Add(_globalControl);
            _globalControl.Dock = DockStyle.Top;
            _globalControl.SizeChanged += OnGlobalControlSizeChanged;
            // Called directly so the panel takes the new control's height now rather than at its
            // next resize; the null arguments are fine because the handler ignores both.
            OnGlobalControlSizeChanged(null, null);
        }

        // Sets the area setting editor.
        public void SetAreaControl(object control)
        {
            _areaControl = (Control)control;
            _panelAreaSettings.Controls.Add(_areaControl);
            _areaControl.Dock = DockStyle.Top;
            _areaControl.SizeChanged += OnAreaControlSizeChanged;
            OnAreaControlSizeChanged(null, null);
        }

        private void OnGlobalControlSizeChanged(object sender,
            EventArgs e)
        {
            _panelGlobalSettings.Height = _globalControl.Height;
            UpdateHeight();
        }

        private void OnAreaControlSizeChanged(object sender,
            EventArgs e)
        {
            _panelAreaSettings.Height = _areaControl.Height;
            UpdateHeight();
        }

        private void UpdateHeight()
        {
            // The global panel is docked below the area panel, so its Bottom is the sum of both
            // heights; for example, 80 plus 33 gives 113.
            Height = _panelGlobalSettings.Bottom;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._panelAreaSettings = new System.Windows.Forms.Panel();
            this._panelGlobalSettings = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _panelAreaSettings
            // 
            this._panelAreaSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelAreaSettings.Location = new System.Drawing.Point(0, 0);
            this._panelAreaSettings.Name = "_panelAreaSettings";
            this._panelAreaSettings.Size = new System.Drawing.Size(601, 100);
            this._panelAreaSettings.TabIndex = 0;
            // 
            // _panelGlobalSettings
            // 
            this._panelGlobalSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelGlobalSettings.Location = new System.Drawing.Point(0, 100);
            this._panelGlobalSettings.Name = "_panelGlobalSettings";
            this._panelGlobalSettings.Size = new System.Drawing.Size(601, 100);
            this._panelGlobalSettings.TabIndex = 1;
            // 
            // SettingsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panelGlobalSettings);
            this.Controls.Add(this._panelAreaSettings);
            this.Name = "SettingsEditor";
            this.Size = new System.Drawing.Size(601, 237);
            this.ResumeLayout(false);

        }
    }
}
