/*
 * A fixed-size dialog that asks for one name. The text box holds the value, which GroupName reads
 * and writes directly. OK and Cancel close the dialog with their DialogResult, and Enter and
 * Escape trigger them through AcceptButton and CancelButton.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Licensing
{
	/// <summary>
	/// Form to ask for the name of a new sound source group.
	/// </summary>
	internal class SaveSoundSourceGroupForm : Form
	{
		#region
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Panel panelOKButton;
		#endregion

		#region
		/// <summary>
		/// Sound source group name.
		/// </summary>
		public string GroupName
		{
			get { return textBoxName.Text; }
			set { textBoxName.Text = value; }
		}
		#endregion

		#region
		/// <summary>
		/// Constructor.
		/// </summary>
		public SaveSoundSourceGroupForm()
		{
			new FormStateKeeper(this);

			InitializeComponent();

			//standard labels..
			buttonOK.Text = BRASATRA.Focus.Strings.CommonLabelOk;
			// The captions are set after InitializeComponent so the shared strings replace the
			// captions that ApplyResources loaded.
			buttonCancel.Text = BRASATRA.Focus.Strings.CommonLabelCancel;
		}

		#endregion

		#region
		/// <summary>
		/// Dispose.
		/// </summary>
		/// <param name="disposing">True to release managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region
		/// <summary>
		/// Used by the designer only.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveSoundSourceGroupForm));
			label1 = new System.Windows.Forms.Label();
			textBoxName = new System.Windows.Forms.TextBox();
			buttonOK = new System.Windows.Forms.Button();
			buttonCancel = new System.Windows.Forms.Button();
			panelOKButton = new System.Windows.Forms.Panel();
			panelOKButton.SuspendLayout();
			SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// textBoxName
			// 
			resources.ApplyResources(textBoxName, "textBoxName");
			textBoxName.Name = "textBoxName";
			// 
			// buttonOK
			// 
			resources.ApplyResources(buttonOK, "buttonOK");
			buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			buttonOK.Name = "buttonOK";
			buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseVisualStyleBackColor = true;
			// 
			// panelOKButton
			// 
			panelOKButton.Controls.Add(buttonCancel);
			panelOKButton.Controls.Add(buttonOK);
			resources.ApplyResources(panelOKButton, "panelOKButton");
			panelOKButton.Name = "panelOKButton";
			// 
			// FormSaveSoundSourceGroup
			// 
			AcceptButton = buttonOK;
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			CancelButton = buttonCancel;
			resources.ApplyResources(this, "$this");
			ControlBox = false;
			Controls.Add(panelOKButton);
			Controls.Add(textBoxName);
			Controls.Add(label1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormSaveSoundSourceGroup";
			ShowIcon = false;
			ShowInTaskbar = false;
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			panelOKButton.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();

		}
		#endregion
	}
}
