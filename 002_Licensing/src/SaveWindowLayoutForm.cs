/*
 * Asks for the name under which to save a window layout, and confirms before overwriting an
 * existing one. The caller calls SetLayout or SetLayoutAndIndex before showing the form. OK then
 * copies the text box into LayoutName, while LayoutIndex passes through unchanged.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Charting;
    using BRASATRA.Focus;
    using FileDialogs;

    internal class SaveWindowLayoutForm : Form
    {
        private string originalLayoutName;
        private bool isExistingLayout;
        private string layoutName;
        private int layoutIndex;
        private IContainer components;
        private Label label1;
        private TextBox textBoxName;
        private Button buttonOK;
        private Button buttonCancel;
        private Panel panelOKButton;

        public SaveWindowLayoutForm()
        {
            this.InitializeComponent();
            this.buttonCancel.Text = Strings.CommonLabelCancel;
            this.buttonOK.Text = Strings.CommonLabelOk;
        }

        /// <summary>
        ///      Gets the selected layout name.
        /// </summary>
        public string LayoutName
        {
            get
            {
                return this.layoutName;
            }
            private set
            {
                this.layoutName = value;
            }
        }

        /// <summary>
        ///      Gets the selected layout index.
        /// </summary>
        public int LayoutIndex
        {
            get
            {
                return this.layoutIndex;
            }
            private set
            {
                this.layoutIndex = value;
            }
        }

        /// <summary>
        /// The overwrite question appears only for an existing layout, because the || stops at
        /// !isExistingLayout. Answering No closes the dialog with Cancel and leaves LayoutName
        /// unset.
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            MessageBoxDialogBase box = ServiceLocator.GetCurrent().Create<MessageBoxDialogBase>();
            box.Text = string.Format(Strings.WindowLayoutsOverwrite, this.originalLayoutName);
            box.Buttons = MessageButtonsKind.YesNo;
            if (!this.isExistingLayout || (box.Show() == MessageResult.Yes))
            {
                this.LayoutName = this.textBoxName.Text;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        ///      Sets the name of the current layout (possibly "untitled" or similar).
        /// </summary>
        internal void SetLayout(string currentLayout, string name)
        {
            // Either argument being the empty string gives the default text "Window Layout" and no
            // overwrite check. A null argument is not equal to "", so it takes the existing-layout
            // branch.
            if ((currentLayout == "") || (name == ""))
            {
                this.originalLayoutName = "";
                this.isExistingLayout = false;
                this.textBoxName.Text = "Window Layout";
            }
            else
            {
                this.originalLayoutName = name;
                this.isExistingLayout = true;
                this.textBoxName.Text = name;
            }
        }

        /// <summary>
        /// The index is stored first and returned through LayoutIndex; nothing else in this form
        /// reads it.
        /// </summary>
        internal void SetLayoutAndIndex(string currentLayout, string name, int index)
        {
            this.LayoutIndex = index;
            this.SetLayout(currentLayout, name);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SaveWindowLayoutForm));
            this.label1 = new Label();
            this.textBoxName = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.panelOKButton = new Panel();
            this.panelOKButton.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.OkButtonClick);
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.panelOKButton.Controls.Add(this.buttonCancel);
            this.panelOKButton.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.panelOKButton, "panelOKButton");
            this.panelOKButton.Name = "panelOKButton";
            base.AcceptButton = this.buttonOK;
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            base.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            base.Controls.Add(this.panelOKButton);
            base.Controls.Add(this.textBoxName);
            base.Controls.Add(this.label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            this.Name = "FormSaveWindowLayout";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            this.panelOKButton.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
