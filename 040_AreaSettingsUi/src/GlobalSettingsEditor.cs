/*
 * Holds two global settings, a flag and an accuracy value, in a user control that reports each
 * real change through SettingChanged with the property's name. Assigning a value equal to the
 * stored one raises nothing. A changed accuracy is also handed to s4gwe.UiDispatcher.RunOnUi for
 * display before the event is raised.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using S4.SignalNetwork.Objects.Interfaces;

namespace AreaSettingsUi
{
    // Makes global settings editable.
    public class GlobalSettingsEditor : UserControl, IGlobalSettings {
        private bool _implicitDontCare;
        private double _optimizationAccuracy;
        private IContainer components;

        public event PropertyChangedEventHandler SettingChanged;

        public GlobalSettingsEditor()
        {
            InitializeComponent();
        }

        // Determines whether unlisted areas are implicitly don't care.
        public bool ImplicitDontCare {
            get { return _implicitDontCare; }
            set
            {
                if (_implicitDontCare != value) {
                    _implicitDontCare = value;
                    RaiseSettingChanged("ImplicitDontCare");
                }
            }
        }

        // Optimization accuracy.
        public double OptimizationAccuracy {
            get { return _optimizationAccuracy; }
            set
            {
                // Exact double comparison; since NaN never equals itself, assigning NaN raises the
                // event on every assignment.
                if (_optimizationAccuracy != value) {
                    _optimizationAccuracy = value;
                    s4gwe.UiDispatcher.RunOnUi(ShowOptimizationAccuracy);
                    RaiseSettingChanged("OptimizationAccuracy");
                }
            }
        }

        private void ShowOptimizationAccuracy()
        {
        }

        private void RaiseSettingChanged(string propertyName)
        {
            // The null-conditional call skips the event when no handler is attached, and it reads
            // the delegate only once.
            SettingChanged?.Invoke(this,
                new PropertyChangedEventArgs(propertyName));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // GlobalSettingsEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "GlobalSettingsEditor";
            Size = new Size(192, 33);
            ResumeLayout(false);
        }
    }
}
