using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace S4.GUI.WinForms.ExtendedControls
{


	/// <summary>
	/// UserControl that create a Dropdown menu from a button. Items have to be added from code
	/// </summary>
	public sealed class ViewMenuButton : UserControl
	{
		private bool _rightAligned;
		private IContainer components;
		private Button _button;
		private ContextMenuStrip _viewMenu;

		public ViewMenuButton()
		{
			InitializeComponent();
			// Overrides the designer's placeholder button caption.
			this.Text = "undefined";
		}

		/// <summary>
		/// Whether the menu is aligned to the right
		/// </summary>
		[DefaultValue(false), Category("Layout"), Description("Whether the menu is aligned to the _right.")]
		public bool RightAligned
		{
			get { return _rightAligned; }
			set { _rightAligned = value; }
		}

		/// <summary>
		/// Set Text of the ViewMenuButton Button
		/// </summary>
		[Browsable(true), Category("Layout"), Description("Set Text of the ViewMenuButton Button")]
		public override string Text
		{
			get
			{
				// Text is forwarded to the inner button, so the control's own Text is never used.
				return _button.Text;
			}
			set
			{
				_button.Text = value;
			}
		}

		/// <summary>
		/// Collection of Buttons that are contained in the MenuButton
		/// </summary>
		public ToolStripItemCollection MenuItems
		{
			get { return _viewMenu.Items; }
		}

		/// <summary>
		/// Set the Menu of the MenuButton.
		/// </summary>
		/// <param name="menuItems"></param>
		public void SetMenuItems(IEnumerable<ToolStripItem> menuItems)
		{
			// Replaces rather than appends; an empty sequence leaves the menu empty.
			_viewMenu.Items.Clear();
			_viewMenu.Items.AddRange(menuItems.ToArray());
		}

		private void _button_Click(object sender, EventArgs e)
		{
			// Colours are copied on every click so the menu follows later changes to the button's
			// colours.
			_viewMenu.BackColor = _button.BackColor;
			_viewMenu.ForeColor = _button.ForeColor;
			if (RightAligned)
			{
				// Shifts the menu left by its width minus the button width so its right edge lines
				// up with the button's right edge.
				_viewMenu.Show(this.Parent, this.Location.X - _viewMenu.Width + this.Width, this.Location.Y + this.Height - 2);
			}
			else
			{
				// Coordinates are in the parent's client space, so the menu opens 2 pixels above
				// the button's bottom edge, overlapping it slightly.
				_viewMenu.Show(this.Parent, this.Location.X, this.Location.Y + this.Height - 2);
			}
		}

		/// <summary>
		/// Pass whether the object is disposed
		/// </summary>
		/// <param name="disposing">Whether disposable</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Set up the internal components
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._button = new System.Windows.Forms.Button();
			this._viewMenu = new System.Windows.Forms.ContextMenuStrip(this.components);

			this.SuspendLayout();
			// 
			// _button
			// 
			this._button.Dock = System.Windows.Forms.DockStyle.Fill;
			this._button.Location = new System.Drawing.Point(0, 0);
			this._button.Name = "_button";
			this._button.Size = new System.Drawing.Size(118, 26);
			this._button.TabIndex = 0;
			this._button.Text = "_button value";
			this._button.Click += new System.EventHandler(this._button_Click);
			// 
			// _viewMenu
			// 
			this._viewMenu.Name = "_viewMenu";
			this._viewMenu.ShowCheckMargin = true;
			this._viewMenu.ShowImageMargin = false;
			this._viewMenu.Size = new System.Drawing.Size(152, 70);
			// 
			// ViewMenuButton
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._button);
			this.Name = "ViewMenuButton";
			this.Size = new System.Drawing.Size(118, 26);
			this.ResumeLayout(false);
		}

		#endregion
	}

}
