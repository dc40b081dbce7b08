/*
 * Dialog for editing three ear heights and optional lower and upper height limits. Values arrive
 * and leave through ToImperialLength for display and ToMetricLength when read back. The caller
 * calls LoadHeights and sets HeightLimits before showing the form. Load copies the limits into the
 * controls, and OK stores the heights in the fields behind the three height properties. Reading
 * HeightLimits writes the limit controls back into the same ScaleLimits object.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Charting;
    using BRASATRA.Focus;

    internal class ProjectSettingsForm : Form
    {
        /// <summary>
        /// Set only by OkButtonClick; until then each holds 0.
        /// </summary>
        private double sittingHeight;
        private double standingHeight;
        private double customHeight;
        private ScaleLimits heightLimits;
        private IContainer components;
        private Label labelSitting;
        private Label labelStanding;
        private Label labelCustom;
        private Button buttonCancel;
        private Button buttonOK;
        private EtchedLabel dividerLabelEarheights;
        private EtchedLabel dividerLabelHeightLimits;
        private CheckBox checkBoxUpperHeightLimit;
        private NumericUpDown numericUpDownUpperHeightLimit;
        private NumericUpDown numericUpDownLowerHeightLimit;
        private CheckBox checkBoxLowerHeightLimit;
        private EtchedLabel dividerLabel1;
        private NumericUpDown numericUpDownSitting;
        private NumericUpDown numericUpDownStanding;
        private NumericUpDown numericUpDownCustom;

        public ProjectSettingsForm()
        {
            this.InitializeComponent();
            this.buttonCancel.Text = Strings.CommonLabelCancel;
            this.buttonOK.Text = Strings.CommonLabelOk;
        }

        public double SittingHeight
        {
            get
            {
                return this.sittingHeight;
            }
        }

        public double StandingHeight
        {
            get
            {
                return this.standingHeight;
            }
        }

        public double CustomHeight
        {
            get
            {
                return this.customHeight;
            }
        }

        /// <summary>
        /// A null limits object is returned as null. Otherwise, every read overwrites the stored
        /// object's limits and enabled flags from the controls, whether the dialog was accepted or
        /// cancelled, and returns that same object.
        /// </summary>
        public ScaleLimits HeightLimits
        {
            get
            {
                if (this.heightLimits == null)
                {
                    return this.heightLimits;
                }
                this.heightLimits.UpperLimit = Units2.Units.ToMetricLength((double) this.numericUpDownUpperHeightLimit.Value);
                this.heightLimits.LowerLimit = Units2.Units.ToMetricLength((double) this.numericUpDownLowerHeightLimit.Value);
                this.heightLimits.LowerLimitEnabled = this.checkBoxLowerHeightLimit.Checked;
                this.heightLimits.UpperLimitEnabled = this.checkBoxUpperHeightLimit.Checked;
                return this.heightLimits;
            }
            set
            {
                this.heightLimits = value;
            }
        }

        /// <summary>
        /// Also puts the current length suffix into both section headings. NumericUpDown.Value
        /// throws ArgumentOutOfRangeException when a converted height falls outside the control's
        /// Minimum and Maximum.
        /// </summary>
        internal void LoadHeights(double sitting, double standing, double custom)
        {
            this.dividerLabelEarheights.Text = string.Format(Strings.LabelEarHeights, Units2.Units.LengthSuffix);
            this.dividerLabelHeightLimits.Text = string.Format(Strings.LabelHeightLimits, Units2.Units.LengthSuffix);
            this.numericUpDownSitting.Value = (decimal) Units2.Units.ToImperialLength(sitting);
            this.numericUpDownStanding.Value = (decimal) Units2.Units.ToImperialLength(standing);
            this.numericUpDownCustom.Value = (decimal) Units2.Units.ToImperialLength(custom);
        }

        [Obsolete("INFO (JD): For FitNesse access.")]
        internal double SittingHeightInput
        {
            get
            {
                return Units2.Units.ToMetricLength((double) this.numericUpDownSitting.Value);
            }
            set
            {
                this.numericUpDownSitting.Value = (decimal) Units2.Units.ToImperialLength(value);
            }
        }

        [Obsolete("INFO (JD): For FitNesse access.")]
        internal double StandingHeightInput
        {
            get
            {
                return Units2.Units.ToMetricLength((double) this.numericUpDownStanding.Value);
            }
            set
            {
                this.numericUpDownStanding.Value = (decimal) Units2.Units.ToImperialLength(value);
            }
        }

        [Obsolete("INFO (JD): For FitNesse access.")]
        internal double CustomHeightInput
        {
            get
            {
                return Units2.Units.ToMetricLength((double) this.numericUpDownCustom.Value);
            }
            set
            {
                this.numericUpDownCustom.Value = (decimal) Units2.Units.ToImperialLength(value);
            }
        }

        /// <summary>
        /// Runs the same step as pressing OK, so the height properties and DialogResult are
        /// updated.
        /// </summary>
        [Obsolete("INFO (JD): For FitNesse access.")]
        internal void AcceptHeights()
        {
            this.OkButtonClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// The OK button has no DialogResult of its own. Setting it here, after the metric heights
        /// are stored, is what closes the modal dialog with OK.
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            this.sittingHeight = Units2.Units.ToMetricLength((double) this.numericUpDownSitting.Value);
            this.standingHeight = Units2.Units.ToMetricLength((double) this.numericUpDownStanding.Value);
            this.customHeight = Units2.Units.ToMetricLength((double) this.numericUpDownCustom.Value);
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Both checkboxes share this handler; each spinner is enabled only while its checkbox is
        /// ticked.
        /// </summary>
        private void HeightLimitCheckedChanged(object sender, EventArgs e)
        {
            this.numericUpDownLowerHeightLimit.Enabled = this.checkBoxLowerHeightLimit.Checked;
            this.numericUpDownUpperHeightLimit.Enabled = this.checkBoxUpperHeightLimit.Checked;
        }

        /// <summary>
        /// The limit controls are filled only when a ScaleLimits was set beforehand. Setting
        /// Checked to the value it already has raises no event. The explicit
        /// HeightLimitCheckedChanged call is therefore needed to make the spinners' Enabled state
        /// match the boxes.
        /// </summary>
        private void FormLoad(object sender, EventArgs e)
        {
            if (this.heightLimits != null)
            {
                this.checkBoxLowerHeightLimit.Checked = this.heightLimits.LowerLimitEnabled;
                this.checkBoxUpperHeightLimit.Checked = this.heightLimits.UpperLimitEnabled;
                this.numericUpDownLowerHeightLimit.Value = (decimal) Units2.Units.ToImperialLength(this.heightLimits.LowerLimit);
                this.numericUpDownUpperHeightLimit.Value = (decimal) Units2.Units.ToImperialLength(this.heightLimits.UpperLimit);
            }
            this.HeightLimitCheckedChanged(this, new EventArgs());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProjectSettingsForm));
            this.labelSitting = new Label();
            this.labelStanding = new Label();
            this.labelCustom = new Label();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.dividerLabelEarheights = new EtchedLabel();
            this.dividerLabelHeightLimits = new EtchedLabel();
            this.checkBoxUpperHeightLimit = new CheckBox();
            this.numericUpDownUpperHeightLimit = new NumericUpDown();
            this.numericUpDownLowerHeightLimit = new NumericUpDown();
            this.checkBoxLowerHeightLimit = new CheckBox();
            this.dividerLabel1 = new EtchedLabel();
            this.numericUpDownSitting = new NumericUpDown();
            this.numericUpDownStanding = new NumericUpDown();
            this.numericUpDownCustom = new NumericUpDown();
            ((ISupportInitialize) this.numericUpDownUpperHeightLimit).BeginInit();
            ((ISupportInitialize) this.numericUpDownLowerHeightLimit).BeginInit();
            ((ISupportInitialize) this.numericUpDownSitting).BeginInit();
            ((ISupportInitialize) this.numericUpDownStanding).BeginInit();
            ((ISupportInitialize) this.numericUpDownCustom).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this.labelSitting, "labelSitting");
            this.labelSitting.Name = "labelSitting";
            resources.ApplyResources(this.labelStanding, "labelStanding");
            this.labelStanding.Name = "labelStanding";
            resources.ApplyResources(this.labelCustom, "labelCustom");
            this.labelCustom.Name = "labelCustom";
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.OkButtonClick);
            resources.ApplyResources(this.dividerLabelEarheights, "dividerLabelEarheights");
            this.dividerLabelEarheights.AutoSize = false;
            this.dividerLabelEarheights.LineLengthRatio = 0;
            this.dividerLabelEarheights.Bordered = Border3DStyle.Etched;
            this.dividerLabelEarheights.Name = "dividerLabelEarheights";
            resources.ApplyResources(this.dividerLabelHeightLimits, "dividerLabelHeightLimits");
            this.dividerLabelHeightLimits.AutoSize = false;
            this.dividerLabelHeightLimits.LineLengthRatio = 0;
            this.dividerLabelHeightLimits.Bordered = Border3DStyle.Etched;
            this.dividerLabelHeightLimits.Name = "dividerLabelHeightLimits";
            resources.ApplyResources(this.checkBoxUpperHeightLimit, "checkBoxUpperHeightLimit");
            this.checkBoxUpperHeightLimit.Name = "checkBoxUpperHeightLimit";
            this.checkBoxUpperHeightLimit.UseVisualStyleBackColor = true;
            this.checkBoxUpperHeightLimit.CheckedChanged += new EventHandler(this.HeightLimitCheckedChanged);
            this.numericUpDownUpperHeightLimit.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownUpperHeightLimit, "numericUpDownUpperHeightLimit");
            this.numericUpDownUpperHeightLimit.Name = "numericUpDownUpperHeightLimit";
            this.numericUpDownLowerHeightLimit.DecimalPlaces = 2;
            resources.ApplyResources(this.numericUpDownLowerHeightLimit, "numericUpDownLowerHeightLimit");
            this.numericUpDownLowerHeightLimit.Name = "numericUpDownLowerHeightLimit";
            resources.ApplyResources(this.checkBoxLowerHeightLimit, "checkBoxLowerHeightLimit");
            this.checkBoxLowerHeightLimit.Name = "checkBoxLowerHeightLimit";
            this.checkBoxLowerHeightLimit.UseVisualStyleBackColor = true;
            this.checkBoxLowerHeightLimit.CheckedChanged += new EventHandler(this.HeightLimitCheckedChanged);
            resources.ApplyResources(this.dividerLabel1, "dividerLabel1");
            this.dividerLabel1.AutoSize = false;
            this.dividerLabel1.LineLengthRatio = 0;
            this.dividerLabel1.Bordered = Border3DStyle.Etched;
            this.dividerLabel1.Name = "dividerLabel1";
            this.numericUpDownSitting.DecimalPlaces = 2;
            this.numericUpDownSitting.Increment = new decimal(new int[] { 1, 0, 0, 0x10000 });
            resources.ApplyResources(this.numericUpDownSitting, "numericUpDownSitting");
            this.numericUpDownSitting.Name = "numericUpDownSitting";
            this.numericUpDownStanding.DecimalPlaces = 2;
            this.numericUpDownStanding.Increment = new decimal(new int[] { 1, 0, 0, 0x10000 });
            resources.ApplyResources(this.numericUpDownStanding, "numericUpDownStanding");
            this.numericUpDownStanding.Name = "numericUpDownStanding";
            this.numericUpDownCustom.DecimalPlaces = 2;
            this.numericUpDownCustom.Increment = new decimal(new int[] { 1, 0, 0, 0x10000 });
            resources.ApplyResources(this.numericUpDownCustom, "numericUpDownCustom");
            this.numericUpDownCustom.Name = "numericUpDownCustom";
            base.AcceptButton = this.buttonOK;
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            base.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            base.ControlBox = false;
            base.Controls.Add(this.numericUpDownCustom);
            base.Controls.Add(this.numericUpDownStanding);
            base.Controls.Add(this.numericUpDownSitting);
            base.Controls.Add(this.dividerLabel1);
            base.Controls.Add(this.checkBoxLowerHeightLimit);
            base.Controls.Add(this.numericUpDownLowerHeightLimit);
            base.Controls.Add(this.numericUpDownUpperHeightLimit);
            base.Controls.Add(this.checkBoxUpperHeightLimit);
            base.Controls.Add(this.dividerLabelHeightLimits);
            base.Controls.Add(this.dividerLabelEarheights);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.labelCustom);
            base.Controls.Add(this.labelStanding);
            base.Controls.Add(this.labelSitting);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            this.Name = "FormProjectSettings";
            base.Load += new EventHandler(this.FormLoad);
            ((ISupportInitialize) this.numericUpDownUpperHeightLimit).EndInit();
            ((ISupportInitialize) this.numericUpDownLowerHeightLimit).EndInit();
            ((ISupportInitialize) this.numericUpDownSitting).EndInit();
            ((ISupportInitialize) this.numericUpDownStanding).EndInit();
            ((ISupportInitialize) this.numericUpDownCustom).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
