using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus;

namespace Licensing
{
    /// <summary>
    /// The "copy setup to" dialog of the rigging panel (MainForm.ShowSourceOptionsDialog): lists the project's other
    /// sound sources of the selected source's system, and on OK copies the selected source's setup into each checked
    /// one through the binder (IValueBinder.BindValue(source, target, this)). With no selected source there is
    /// nothing to copy from, and the dialog closes at once.
    /// </summary>
    internal class FormOptions : Form
    {
        private readonly ISoundSourceItem source;
        private readonly IValueBinder binder;
        private readonly CheckedListBox targetList = new CheckedListBox { Left = 10, Top = 10, Width = 300, Height = 200, CheckOnClick = true };
        private readonly List<ISoundSourceItem> targets;

        public FormOptions(SoundScene scene, IProjectSettings settings, IValueBinder binder)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(scene, "scene");
            Validation.ArgumentGuard.ThrowIfNullNamed(binder, "binder");
            this.binder = binder;
            source = scene.SelectedSoundSource;
            targets = scene.SoundSourceItems.Where(item => source != null && item != source && IsSameSystem(item, source)).ToList();
            Text = Strings.FormCopySetupCaption;
            Icon = settings.ProductIconFile;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(320, 255);
            Button okButton = new Button { Text = Strings.CommonLabelOk, Left = 154, Top = 220, Width = 75, DialogResult = DialogResult.OK };
            Button cancelButton = new Button { Text = Strings.CommonLabelCancel, Left = 235, Top = 220, Width = 75, DialogResult = DialogResult.Cancel };
            okButton.Click += OnOkClick;
            targetList.Items.AddRange(targets.Select(item => (object)item.Label).ToArray());
            Controls.AddRange(new Control[] { targetList, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            if (source == null)
            {
                Load += (sender, e) => Close();
            }
        }

        private static bool IsSameSystem(ISoundSourceItem item, ISoundSourceItem other)
        {
            return item.Owner != null && other.Owner != null && item.Owner.ModelCode == other.Owner.ModelCode && item.Owner.NameText == other.Owner.NameText;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            foreach (int index in targetList.CheckedIndices)
            {
                binder.BindValue(source, targets[index], this);
            }
        }
    }
}
