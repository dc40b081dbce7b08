/*
 * Dialog that edits a ScaleLimits object in place. The caller assigns HeightLimits to load the
 * controls, then reads HeightLimits after the dialog closes, which copies the control values back
 * into the same object. Heights are shown in the user's length unit and stored as metric through
 * Units2.Units. The mode radio buttons enable or disable the whole limits panel, and each limit's
 * check box enables its own numeric field.
 */
using System;
using System.Windows.Forms;

namespace Licensing
{
    class HeightLimitsBySourceForm :
        System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the object passed to the setter. The getter mutates this same instance, so the
        /// caller's object changes. It stays null until something is assigned.
        /// </summary>
        private ScaleLimits
            limits = null;

        private System.ComponentModel.IContainer components = null;
        private RadioButton radioButtonProjectDefault;
        private RadioButton radioButtonIndividual;
        private CheckBox checkBoxLowerHeightLimit;
        private NumericUpDown numericUpDownLowerHeightLimit;
        private NumericUpDown numericUpDownUpperHeightLimit;
        private CheckBox checkBoxUpperHeightLimit;
        private Charting.EtchedLabel dividerLabel;
        private Button buttonOK;
        private Button buttonCancel;
        private Panel panelIndividualLimit;

        public HeightLimitsBySourceForm()
        {
            new FormStateKeeper(this, true);

            InitializeComponent();

            buttonCancel.Text = BRASATRA.Focus.Strings.CommonLabelCancel;
            buttonOK.Text = BRASATRA.Focus.Strings.CommonLabelOk;
            checkBoxLowerHeightLimit.Text = string.Format(BRASATRA.Focus.Strings.LabelLowerHeightLimit, Units2.Units.LengthSuffix);
            checkBoxUpperHeightLimit.Text = string.Format(BRASATRA.Focus.Strings.LabelUpperHeightLimit, Units2.Units.LengthSuffix);
        }

        public ScaleLimits HeightLimits
        {
            get
            {
                // With nothing assigned the getter returns null and ignores the controls.
                if (limits != null)
                {
                    limits.LowerLimit = Units2.Units.ToMetricLength((double)numericUpDownLowerHeightLimit.Value);
                    limits.UpperLimit = Units2.Units.ToMetricLength((double)numericUpDownUpperHeightLimit.Value);
                    limits.LowerLimitEnabled = checkBoxLowerHeightLimit.Checked;
                    limits.UpperLimitEnabled = checkBoxUpperHeightLimit.Checked;
                    limits.IsActive = radioButtonIndividual.Checked;
                }
                return limits;
            }
            set
            {
                limits = value;
                if (limits != null)
                {
                    // Assigning Value throws ArgumentOutOfRangeException when the converted height
                    // falls outside the control's Minimum and Maximum, which come from the
                    // resources.
                    numericUpDownLowerHeightLimit.Value = (decimal)Units2.Units.ToImperialLength(limits.LowerLimit);
                    numericUpDownUpperHeightLimit.Value = (decimal)Units2.Units.ToImperialLength(limits.UpperLimit);
                    checkBoxLowerHeightLimit.Checked = limits.LowerLimitEnabled;
                    checkBoxUpperHeightLimit.Checked = limits.UpperLimitEnabled;
                    radioButtonIndividual.Checked = limits.IsActive;
                    radioButtonProjectDefault.Checked = !limits.IsActive;
                }
                // Both handlers are called directly because setting Checked to its current value
                // raises no CheckedChanged event. Without these calls, the enabled states could
                // keep their designer defaults.
                OnModeChanged(this, new EventArgs());
                OnLimitCheckedChanged(this, new EventArgs());
            }
        }

        private void OnModeChanged(object sender, System.EventArgs e)
        {
            panelIndividualLimit.Enabled = radioButtonIndividual.Checked;
        }

        private void OnLimitCheckedChanged(
            object sender,
            System.EventArgs e)
        {
            numericUpDownUpperHeightLimit.Enabled = checkBoxUpperHeightLimit.Checked;
            numericUpDownLowerHeightLimit.Enabled = checkBoxLowerHeightLimit.Checked;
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
            var resources =
                new System.ComponentModel.ComponentResourceManager(typeof(HeightLimitsBySourceForm));
            this.radioButtonProjectDefault = new System.Windows.Forms.RadioButton();
            this.radioButtonIndividual = new System.Windows.Forms.RadioButton();
            this.checkBoxLowerHeightLimit = new System.Windows.Forms.CheckBox();
            this.numericUpDownLowerHeightLimit = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownUpperHeightLimit = new System.Windows.Forms.NumericUpDown();
            this.checkBoxUpperHeightLimit = new System.Windows.Forms.CheckBox();
            this.dividerLabel = new Charting.EtchedLabel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelIndividualLimit = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowerHeightLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpperHeightLimit)).BeginInit();
            this.panelIndividualLimit.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonProjectDefault
            // 
            resources.ApplyResources(this.radioButtonProjectDefault, "radioButtonProjectDefault");
            this.radioButtonProjectDefault.Checked = true;
            this.radioButtonProjectDefault.Name = "radioButtonProjectDefault";
            this.radioButtonProjectDefault.TabStop = true;
            this.radioButtonProjectDefault.UseVisualStyleBackColor = true;
            this.radioButtonProjectDefault.CheckedChanged += this.OnModeChanged;
            // 
            // radioButtonIndividual
            // 
            resources.ApplyResources(this.radioButtonIndividual, "radioButtonIndividual");
            this.radioButtonIndividual.Name = "radioButtonIndividual";
            this.radioButtonIndividual.UseVisualStyleBackColor = true;
            this.radioButtonIndividual.CheckedChanged += this.OnModeChanged;
            // 
            // checkBoxLowerHeightLimit
            // 
            resources.ApplyResources(this.checkBoxLowerHeightLimit, "checkBoxLowerHeightLimit");
            this.checkBoxLowerHeightLimit.Name = "checkBoxLowerHeightLimit";
            this.checkBoxLowerHeightLimit.UseVisualStyleBackColor = true;
            this.checkBoxLowerHeightLimit.CheckedChanged += this.OnLimitCheckedChanged;
            // 
            // numericUpDownLowerHeightLimit
            // 
            this.numericUpDownLowerHeightLimit.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownLowerHeightLimit, "numericUpDownLowerHeightLimit");
            this.numericUpDownLowerHeightLimit.Name = "numericUpDownLowerHeightLimit";
            // 
            // numericUpDownUpperHeightLimit
            // 
            this.numericUpDownUpperHeightLimit.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownUpperHeightLimit, "numericUpDownUpperHeightLimit");
            this.numericUpDownUpperHeightLimit.Name = "numericUpDownUpperHeightLimit";
            // 
            // checkBoxUpperHeightLimit
            // 
            resources.ApplyResources(this.checkBoxUpperHeightLimit, "checkBoxUpperHeightLimit");
            this.checkBoxUpperHeightLimit.Name = "checkBoxUpperHeightLimit";
            this.checkBoxUpperHeightLimit.UseVisualStyleBackColor = true;
            this.checkBoxUpperHeightLimit.CheckedChanged += this.OnLimitCheckedChanged;
            // 
            // dividerLabel1
            // 
            resources.ApplyResources(this.dividerLabel, "dividerLabel1");
            this.dividerLabel.AutoSize = false;
            this.dividerLabel.LineLengthRatio = 0;
            this.dividerLabel.Bordered = System.Windows.Forms.Border3DStyle.Etched;
            this.dividerLabel.Name = "dividerLabel1";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // panelIndividualLimit
            // 
            this.panelIndividualLimit.Controls.Add(this.checkBoxUpperHeightLimit);
            this.panelIndividualLimit.Controls.Add(this.numericUpDownUpperHeightLimit);
            this.panelIndividualLimit.Controls.Add(this.numericUpDownLowerHeightLimit);
            this.panelIndividualLimit.Controls.Add(this.checkBoxLowerHeightLimit);
            resources.ApplyResources(this.panelIndividualLimit, "panelIndividualLimit");
            this.panelIndividualLimit.Name = "panelIndividualLimit";
            // 
            // FormHeightLimitsBySource
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.dividerLabel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.radioButtonIndividual);
            this.Controls.Add(this.radioButtonProjectDefault);
            this.Controls.Add(this.panelIndividualLimit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormHeightLimitsBySource";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowerHeightLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUpperHeightLimit)).EndInit();
            this.panelIndividualLimit.ResumeLayout(false);
            this.panelIndividualLimit.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


    }
}
