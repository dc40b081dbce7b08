/*
 * Dialog for moving the origin. It shows the stored origin minus the current offset from
 * Persistence2.OffsetTracker, in the user's length unit. On OK, OnApplyClicked parses both boxes,
 * converts them to metric, adds the offset back, stores the result with SetOffset and invokes
 * MainForm.OriginChanged before closing. Each box passes the current origin, in display units, to
 * ParseDoubleOr as its fallback.
 */
using System;
using System.Windows.Forms;

namespace Licensing
{
	class MoveOriginForm : System.Windows.Forms.Form
	{
		private double originX;
		private double originY;

		private System.ComponentModel.IContainer components = null;
		private Label labelMoveAlongXAxis;
		private Label labelMoveAlongYAxis;
		private Label labelUnitX;
		private Label labelUnitY;
		private TextBox textBoxX;
		private TextBox textBoxY;
		private Button buttonOK;
		private Button buttonCancel;
		private Panel panelOKButton;

		public MoveOriginForm()
		{
			new FormStateKeeper(this, true);
			InitializeComponent();
			this.buttonOK.Text = BRASATRA.Focus.Strings.CommonLabelOk;
			this.buttonCancel.Text = BRASATRA.Focus.Strings.CommonLabelCancel;
			// Values are filled in on Load rather than here because the two-argument constructor
			// sets originX and originY only after this constructor finishes.
			Load += this.OnFormLoad;
		}

		public MoveOriginForm(double x, double y) : this()
        {
			originX = x;
			originY = y;
        }

        private void OnFormLoad(object sender, System.EventArgs e)
		{
			labelUnitX.Text = Units2.Units.LengthSuffix;
			labelUnitY.Text = Units2.Units.LengthSuffix;
			DisplayValues(Persistence2.OffsetTracker.SubtractOffsetX(originX), Persistence2.OffsetTracker.SubtractOffsetY(originY));
		}

		public void DisplayValues(double x, double y)
		{
			textBoxX.Text = Units2.Units.ToImperialLength(x).ToString("0.00");
			textBoxY.Text = Units2.Units.ToImperialLength(y).ToString("0.00");
		}

		public void OnApplyClicked(object sender, System.EventArgs e)
		{
			var d = Persistence2.Helpers.ParseDoubleOr(textBoxX.Text, Units2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(originX)));
			var e2 = Persistence2.Helpers.ParseDoubleOr(
				textBoxY.Text, Units2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(originY)));
			originX = Persistence2.OffsetTracker.AddOffsetX(
				Units2.Units.ToMetricLength(d));
			originY = Persistence2.OffsetTracker.AddOffsetY(
				Units2.Units.ToMetricLength(e2));
			Persistence2.OffsetTracker.SetOffset(originX, originY);
			MainForm.OriginChanged.Invoke();
			Close();
		}

        /// <summary>
        /// When focus leaves the box, its value is reformatted to two decimals. If ParseDoubleOr
        /// falls back, the current origin is shown instead.
        /// </summary>
        private void OnTextBoxXLeave(object sender, System.EventArgs e)
		{
			var d = Persistence2.Helpers.ParseDoubleOr(textBoxX.Text, Units2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetX(originX)));
            textBoxX.Text = d.ToString("0.00");
		}

		private void OnTextBoxYLeave(object sender, System.EventArgs e)
		{
			var d = Persistence2.Helpers.ParseDoubleOr(textBoxY.Text, Units2.Units.ToImperialLength(Persistence2.OffsetTracker.SubtractOffsetY(originY)));
			textBoxY.Text = d.ToString("0.00");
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
                new System.ComponentModel.ComponentResourceManager(typeof(MoveOriginForm));
            this.labelMoveAlongXAxis = new System.Windows.Forms.Label();
            this.labelMoveAlongYAxis = new System.Windows.Forms.Label();
            this.labelUnitX = new System.Windows.Forms.Label();
            this.labelUnitY = new System.Windows.Forms.Label();
            this.textBoxX = new System.Windows.Forms.TextBox();
            this.textBoxY = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelOKButton = new System.Windows.Forms.Panel();
            this.panelOKButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelMoveAlongXAxis
            // 
            resources.ApplyResources(this.labelMoveAlongXAxis, "labelMoveAlongXAxis");
            this.labelMoveAlongXAxis.Name = "labelMoveAlongXAxis";
            // 
            // labelMoveAlongYAxis
            // 
            resources.ApplyResources(this.labelMoveAlongYAxis, "labelMoveAlongYAxis");
            this.labelMoveAlongYAxis.Name = "labelMoveAlongYAxis";
            // 
            // labelUnitX
            // 
            resources.ApplyResources(this.labelUnitX, "labelUnitX");
            this.labelUnitX.Name = "labelUnitX";
            // 
            // labelUnitY
            // 
            resources.ApplyResources(this.labelUnitY, "labelUnitY");
            this.labelUnitY.Name = "labelUnitY";
            // 
            // textBoxX
            // 
            resources.ApplyResources(this.textBoxX, "textBoxX");
            this.textBoxX.Name = "textBoxX";
            this.textBoxX.Leave += this.OnTextBoxXLeave;
            // 
            // textBoxY
            // 
            resources.ApplyResources(this.textBoxY, "textBoxY");
            this.textBoxY.Name = "textBoxY";
            this.textBoxY.Leave += this.OnTextBoxYLeave;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += this.OnApplyClicked;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // panelOKButton
            // 
            this.panelOKButton.Controls.Add(this.buttonCancel);
            this.panelOKButton.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.panelOKButton, "panelOKButton");
            this.panelOKButton.Name = "panelOKButton";
            // 
            // FormMoveOrigin
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelOKButton);
            this.Controls.Add(this.textBoxY);
            this.Controls.Add(this.textBoxX);
            this.Controls.Add(this.labelUnitY);
            this.Controls.Add(this.labelUnitX);
            this.Controls.Add(this.labelMoveAlongYAxis);
            this.Controls.Add(this.labelMoveAlongXAxis);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMoveOrigin";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelOKButton.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


    }
}
