using System.Drawing;
using System.Windows.Forms;
using BRASATRA.Focus;

namespace Licensing
{
	/// <summary>
	/// Dialog box with info about the sound system shown in the logo panel: its picture, name,
	/// model and version.
	/// </summary>
	internal sealed class FormAboutSystem : Form
	{
		private readonly PictureBox picture;
		private readonly Label details;

		public FormAboutSystem(IProjectSettings product)
		{
			Icon = product.ProductIconFile;
			Font = product.DefaultFont;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(420, 220);

			picture = new PictureBox { Dock = DockStyle.Top, Height = 120, SizeMode = PictureBoxSizeMode.Zoom };
			details = new Label { Dock = DockStyle.Fill, Padding = new Padding(12, 8, 12, 0) };
			Button ok = new Button { Text = Strings.CommonLabelOk, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			AcceptButton = ok;
			CancelButton = ok;
			Controls.Add(details);
			Controls.Add(picture);
			Controls.Add(ok);
		}

		/// <summary>
		/// Shows the given system; the title names it as the Help menu does.
		/// </summary>
		public void SetSystem(IStyleInfo system)
		{
			Text = string.Format(Strings.TextFormAboutSystemTitle, system.DisplayName, system.Caption);
			picture.Image = system.Picture;
			details.Text = string.Join("\r\n", system.NameText, system.ModelCode, system.VersionTag);
		}
	}
}
