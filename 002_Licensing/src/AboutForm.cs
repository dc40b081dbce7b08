/*
 * Builds a fixed-size About dialog. The constructor sorts a built-in list of third-party library
 * entries by name and fills the product, version and support texts from the active renderer, the
 * current theme and string resources. It then adds one name label and one license link per entry
 * to a table. Every link click goes to one shared handler that opens whatever string is in the
 * clicked link's Tag. The table is centered horizontally only after its rows are added and layout
 * resumes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus;


namespace Licensing
{

	/// <summary>
	/// Dialog box with info about the program
	/// </summary>
	internal sealed class AboutForm : Form
	{
		/// <summary>
		/// Holds one row of the open-source table: display name, version, the license name shown as
		/// link text and the address that a click opens.
		/// </summary>
		private struct LibraryInfo
		{
			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name	= value;
				}
			}
			public string Version
			{
				get
				{
					return version;
				}
				set
				{
					version	= value;
				}
			}
			public string Url
			{
				get
				{
					return url;
				}
				set
				{
					url	= value;
				}
			}
			public string License
			{
				get
				{
					return license;
				}
				set
				{
					license	= value;
				}
			}

			private string name;
			private string version;
			private string url;
			private string license;
		}
		private readonly LibraryInfo[] libraries;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel;
		private System.Windows.Forms.Label _labelVersion;
		private System.Windows.Forms.Label _copyrightLabel;
		private System.Windows.Forms.Label _labelWorldwideReserved;
		private System.Windows.Forms.Label _usesOpenSourceSoftwareLabel;
		private System.Windows.Forms.TableLayoutPanel _tableOpenSourceSoftware;
		private System.Windows.Forms.PictureBox _focusLogoBox;
		private System.Windows.Forms.Button _buttonOK;
		private System.Windows.Forms.Label _labelLibsAndApps;
		private System.Windows.Forms.Label _labelLicense;
		private System.Windows.Forms.LinkLabel _companyLinkLabel;

		public AboutForm()
		{
			// Entries are sorted by Name with the default string comparer, so the table order does
			// not depend on the order written here.
			libraries = new LibraryInfo[]
			{
				CreateLibraryInfo("DockPanel Suite", "2.3.1.0", "http://opensource.org/licenses/MIT", "The MIT License"),
				CreateLibraryInfo("Castle Windsor", "3.3.0", "http://opensource.org/licenses/Apache-2.0", "Apache 2.0"),
				CreateLibraryInfo("Mono.Cecil", "0.9.5.0", "http://opensource.org/licenses/MIT", "The MIT License"),
				CreateLibraryInfo("Crc32", "1.0.0", "http://opensource.org/licenses/Apache-2.0", "Apache 2.0"),
				CreateLibraryInfo("Apache Thrift", "0.9.1.1", "http://opensource.org/licenses/Apache-2.0", "Apache 2.0"),
				CreateLibraryInfo("PDFsharp + MigraDoc", "1.31", "http://opensource.org/licenses/MIT", "The MIT License"),
				CreateLibraryInfo("MruStripMenu", "", "http://www.codeproject.com/info/cpol10.aspx", "The Code Project Open License (CPOL) 1.02"),
				CreateLibraryInfo("SourceGrid", "4.40", "http://opensource.org/licenses/MIT", "The MIT License"),
				CreateLibraryInfo("MongoDb C# driver", "1.9.1", "http://opensource.org/licenses/Apache-2.0", "Apache 2.0"),
				CreateLibraryInfo("Yeppp!", "1.0.1", "http://opensource.org/licenses/BSD-3-Clause", "The BSD 3-Clause License"),
				CreateLibraryInfo("System.IO.Abstractions", "0.0.0.1", "https://opensource.org/licenses/MS-PL", "Microsoft Public License (Ms-PL)"),
			}.OrderBy(library => library.Name).ToArray();

			var x	= ActiveRendererProvider.GetRenderer();
			this.InitializeComponent();
			Text	= string.Format("{0} {1}", Strings.TextAbout, x.ProductName);
			_labelVersion.Text	= MainForm.ProductTitleLong;
			_companyLinkLabel.Text	= x.LicenseText;
			_companyLinkLabel.Tag	= x.LicenseText;
			_companyLinkLabel.LinkClicked	+= HandleLinkClicked;
			// SupportText is used as a format string whose {0} receives the year text.
			_copyrightLabel.Text	= string.Format(x.SupportText, "2025");
			_focusLogoBox.Image	= ThemeManager.CurrentTheme.GetImage("TopSplash1").Image;
			_usesOpenSourceSoftwareLabel.Text	= string.Format("{0} {1}", ActiveRendererProvider.GetRenderer().ProductName, Strings.TextUseOpenSource);
			_buttonOK.Text	= Strings.CommonLabelOk;
			Font		= x.DefaultFont;
			// Layout is suspended while rows are added, so the table recalculates once at
			// ResumeLayout instead of after every control.
			_tableOpenSourceSoftware.SuspendLayout();
			_tableOpenSourceSoftware.GrowStyle	= TableLayoutPanelGrowStyle.AddRows;
			// Each entry adds a name label and then a license link, filling cells in order after
			// the header labels at columns 0 and 1. AddRows lets the table grow as needed. An
			// empty Version leaves a trailing space after the name.
			foreach (var t in libraries) {
				var nameLabel	= new Label();
				nameLabel.Text			= string.Format("{0} {1}", t.Name, t.Version);
				nameLabel.AutoEllipsis	= false;
				nameLabel.AutoSize		= true;
				var licenseLink	= new LinkLabel();
				licenseLink.Text			= string.Format("{0}", t.License);
				licenseLink.Tag			= t.Url;
				licenseLink.AutoEllipsis	= false;
				licenseLink.AutoSize		= true;
				licenseLink.LinkClicked	+= HandleLinkClicked;
				_tableOpenSourceSoftware.Controls.Add(nameLabel);
				_tableOpenSourceSoftware.Controls.Add(licenseLink);
			}
			_tableOpenSourceSoftware.ResumeLayout();
			// The left margin centers the table: with a client width of 400 and a table width of
			// 300, the margin is 50.
			var margin	= new Padding((ClientSize.Width - _tableOpenSourceSoftware.Width)/2, 0, 0, 0);
			_tableOpenSourceSoftware.Margin	= margin;
		}
		private static LibraryInfo CreateLibraryInfo(string name, string version, string url, string license)
		{
			return new LibraryInfo()
			{
				Name	= name,
				Version	= version,
				Url		= url,
				License	= license
			};
		}
		/// <summary>
		/// Shared by the company link and every license link. The target is the clicked link's Tag,
		/// and any exception from starting it is caught and dropped, so the dialog stays open.
		/// </summary>
		private static void HandleLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string url = ((LinkLabel)sender).Tag as string;
			try
			{
				System.Diagnostics.Process.Start(url);
			}
			catch { }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The OK button is both AcceptButton and CancelButton and returns DialogResult.OK, so
		/// Enter, Esc and a click all close the dialog the same way.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager aboutWindow	= new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
			this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._focusLogoBox = new System.Windows.Forms.PictureBox();
			this._labelVersion = new System.Windows.Forms.Label();
			this._copyrightLabel = new System.Windows.Forms.Label();
			this._labelWorldwideReserved = new System.Windows.Forms.Label();
			this._companyLinkLabel = new System.Windows.Forms.LinkLabel();
			this._usesOpenSourceSoftwareLabel = new System.Windows.Forms.Label();
			this._tableOpenSourceSoftware = new System.Windows.Forms.TableLayoutPanel();
			this._labelLibsAndApps = new System.Windows.Forms.Label();
			this._labelLicense = new System.Windows.Forms.Label();
			this._buttonOK = new System.Windows.Forms.Button();
			this._flowLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._focusLogoBox)).BeginInit();
			this._tableOpenSourceSoftware.SuspendLayout();
			this.SuspendLayout();
			// 
			// _flowLayoutPanel
			// 
			aboutWindow.ApplyResources(this._flowLayoutPanel, "_flowLayoutPanel");
			this._flowLayoutPanel.BackColor	= System.Drawing.SystemColors.Control;
			this._flowLayoutPanel.Controls.Add(this._focusLogoBox);
			this._flowLayoutPanel.Controls.Add(this._labelVersion);
			this._flowLayoutPanel.Controls.Add(this._copyrightLabel);
			this._flowLayoutPanel.Controls.Add(this._labelWorldwideReserved);
			this._flowLayoutPanel.Controls.Add(this._companyLinkLabel);
			this._flowLayoutPanel.Controls.Add(this._usesOpenSourceSoftwareLabel);
			this._flowLayoutPanel.Controls.Add(this._tableOpenSourceSoftware);
			this._flowLayoutPanel.Controls.Add(this._buttonOK);
			this._flowLayoutPanel.Name	= "_flowLayoutPanel";
			// 
			// _focusLogoBox
			// 
			aboutWindow.ApplyResources(this._focusLogoBox, "_focusLogoBox");
			this._focusLogoBox.Name		= "_focusLogoBox";
			this._focusLogoBox.TabStop	= false;
			// 
			// _labelVersion
			// 
			aboutWindow.ApplyResources(this._labelVersion, "_labelVersion");
			this._labelVersion.Name	= "_labelVersion";
			// 
			// _copyrightLabel
			// 
			aboutWindow.ApplyResources(this._copyrightLabel, "_copyrightLabel");
			this._copyrightLabel.Name	= "_copyrightLabel";
			// 
			// _labelWorldwideReserved
			// 
			aboutWindow.ApplyResources(this._labelWorldwideReserved, "_labelWorldwideReserved");
			this._labelWorldwideReserved.Name	= "_labelWorldwideReserved";
			// 
			// _companyLinkLabel
			// 
			aboutWindow.ApplyResources(this._companyLinkLabel, "_companyLinkLabel");
			this._companyLinkLabel.Name		= "_companyLinkLabel";
			this._companyLinkLabel.TabStop	= true;
			// 
			// _usesOpenSourceSoftwareLabel
			// 
			aboutWindow.ApplyResources(this._usesOpenSourceSoftwareLabel, "_usesOpenSourceSoftwareLabel");
			this._usesOpenSourceSoftwareLabel.Name	= "_usesOpenSourceSoftwareLabel";
			// 
			// _tableOpenSourceSoftware
			// 
			aboutWindow.ApplyResources(this._tableOpenSourceSoftware, "_tableOpenSourceSoftware");
			this._tableOpenSourceSoftware.Controls.Add(this._labelLibsAndApps, 0, 0);
			this._tableOpenSourceSoftware.Controls.Add(this._labelLicense, 1, 0);
			this._tableOpenSourceSoftware.Name	= "_tableOpenSourceSoftware";
			// 
			// _labelLibsAndApps
			// 
			aboutWindow.ApplyResources(this._labelLibsAndApps, "_labelLibsAndApps");
			this._labelLibsAndApps.Name	= "_labelLibsAndApps";
			// 
			// _labelLicense
			// 
			aboutWindow.ApplyResources(this._labelLicense, "_labelLicense");
			this._labelLicense.Name	= "_labelLicense";
			// 
			// _buttonOK
			// 
			aboutWindow.ApplyResources(this._buttonOK, "_buttonOK");
			this._buttonOK.DialogResult	= DialogResult.OK;
			this._buttonOK.Name			= "_buttonOK";
			this._buttonOK.UseVisualStyleBackColor	= true;
			// 
			// AboutWindow
			// 
			this.AcceptButton	= this._buttonOK;
			this.AutoScaleMode	= System.Windows.Forms.AutoScaleMode.None;
			aboutWindow.ApplyResources(this, "$this");
			this.CancelButton	= this._buttonOK;
			this.Controls.Add(this._flowLayoutPanel);
			this.FormBorderStyle	= System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox	= false;
			this.MinimizeBox	= false;
			this.Name			= "AboutWindow";
			this.ShowIcon		= false;
			this.ShowInTaskbar	= false;
			this._flowLayoutPanel.ResumeLayout(false);
			this._flowLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._focusLogoBox)).EndInit();
			this._tableOpenSourceSoftware.ResumeLayout(false);
			this._tableOpenSourceSoftware.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
