/*
 * Dialog that lets the user pick which parts go into an export. The check boxes are preloaded from
 * MainForm.Settings2. On OK, OnOkClicked writes the choices back to those settings, fills the
 * public exportSettings field and closes with DialogResult.OK, so the caller should read
 * exportSettings only after ShowDialog returns OK. Cancel works only through the button's
 * DialogResult, so a cancelled dialog changes neither the settings nor exportSettings.
 */
using System;
using System.Windows.Forms;

namespace Licensing
{
    class ExportOptionsForm :
        System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled in when OK is clicked.
        /// </summary>
        public FlagSet
            exportSettings;

        private System.ComponentModel.IContainer components = null;
        private Button buttonOK;
        private Button buttonCancel;
        private CheckBox checkBoxAudienceZones;
        private CheckBox checkBoxReceivers;
        private Label labelIncludeData;
        private Panel panelOKButton;
        private CheckBox checkBoxSideView;
        private CheckBox checkBoxAppendDate;

        public ExportOptionsForm(bool sideViewAvailable)
        {
            new FormStateKeeper(this, true);

            InitializeComponent();

            checkBoxAudienceZones.Checked = MainForm.Settings2.FormExportOptions_AudienceZones;
            checkBoxReceivers.Checked = MainForm.Settings2.FormExportOptions_Receivers;
            checkBoxSideView.Checked = MainForm.Settings2.FormExportOptions_SideView;

            buttonCancel.Text = BRASATRA.Focus.Strings.CommonLabelCancel;
            buttonOK.Text = BRASATRA.Focus.Strings.CommonLabelOk;

            // Without a side view the box is forced off and disabled. OnOkClicked then skips
            // saving it, so the user's stored side-view preference survives.
            if (sideViewAvailable == false)
            {
                checkBoxSideView.Checked = false;
                checkBoxSideView.Enabled = false;
            }
        }

        public ExportOptionsForm()
            : this(false)
        {
        }

        private void OnOkClicked(object sender, System.EventArgs e)
        {
            MainForm.Settings2.FormExportOptions_AudienceZones = checkBoxAudienceZones.Checked;
            MainForm.Settings2.FormExportOptions_Receivers = checkBoxReceivers.Checked;
            // A disabled box was forced off by the constructor, so saving its state would
            // overwrite the stored choice with false.
            if (checkBoxSideView.Enabled)
            {
                MainForm.Settings2.FormExportOptions_SideView = checkBoxSideView.Checked;
            }

            // Header, sources and legend are always on, and expert data follows the global
            // ExpertMode setting rather than any box. The append-date box sets exportSettings but
            // is not saved back to Settings2.
            exportSettings.IncludeHeader = true;
            exportSettings.IncludeAudienceZones = checkBoxAudienceZones.Checked;
            exportSettings.IncludeAudienceZoneData = checkBoxAudienceZones.Checked;
            exportSettings.IncludeSideView = checkBoxSideView.Checked;
            exportSettings.IncludeSources = true;
            exportSettings.IncludeExpertData = MainForm.Settings2.ExpertMode;
            exportSettings.IncludeLegend = true;
            exportSettings.IncludeReceivers = checkBoxReceivers.Checked;
            exportSettings.AppendDate = checkBoxAppendDate.Checked;

            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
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
                new System.ComponentModel.ComponentResourceManager(typeof(ExportOptionsForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxAudienceZones = new System.Windows.Forms.CheckBox();
            this.checkBoxReceivers = new System.Windows.Forms.CheckBox();
            this.labelIncludeData = new System.Windows.Forms.Label();
            this.panelOKButton = new System.Windows.Forms.Panel();
            this.checkBoxSideView = new System.Windows.Forms.CheckBox();
            this.checkBoxAppendDate = new System.Windows.Forms.CheckBox();
            this.panelOKButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += this.OnOkClicked;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxAudienceZoneInformation
            // 
            resources.ApplyResources(this.checkBoxAudienceZones, "checkBoxAudienceZoneInformation");
            this.checkBoxAudienceZones.Checked = true;
            this.checkBoxAudienceZones.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAudienceZones.Name = "checkBoxAudienceZoneInformation";
            this.checkBoxAudienceZones.UseVisualStyleBackColor = true;
            // 
            // checkBoxReceivers
            // 
            resources.ApplyResources(this.checkBoxReceivers, "checkBoxReceivers");
            this.checkBoxReceivers.Checked = true;
            this.checkBoxReceivers.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxReceivers.Name = "checkBoxReceivers";
            this.checkBoxReceivers.UseVisualStyleBackColor = true;
            // 
            // labelIncludeData
            // 
            resources.ApplyResources(this.labelIncludeData, "labelIncludeData");
            this.labelIncludeData.Name = "labelIncludeData";
            // 
            // panelOKButton
            // 
            this.panelOKButton.Controls.Add(this.buttonOK);
            this.panelOKButton.Controls.Add(this.buttonCancel);
            resources.ApplyResources(this.panelOKButton, "panelOKButton");
            this.panelOKButton.Name = "panelOKButton";
            // 
            // checkBoxSideView
            // 
            resources.ApplyResources(this.checkBoxSideView, "checkBoxSideView");
            this.checkBoxSideView.Name = "checkBoxSideView";
            this.checkBoxSideView.UseVisualStyleBackColor = true;
            // 
            // checkBoxAppendDate
            // 
            resources.ApplyResources(this.checkBoxAppendDate, "checkBoxAppendDate");
            this.checkBoxAppendDate.Name = "checkBoxAppendDate";
            this.checkBoxAppendDate.UseVisualStyleBackColor = true;
            // 
            // FormExportOptions
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.buttonCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.checkBoxAppendDate);
            this.Controls.Add(this.checkBoxSideView);
            this.Controls.Add(this.panelOKButton);
            this.Controls.Add(this.labelIncludeData);
            this.Controls.Add(this.checkBoxReceivers);
            this.Controls.Add(this.checkBoxAudienceZones);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormExportOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelOKButton.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }


    }
}
