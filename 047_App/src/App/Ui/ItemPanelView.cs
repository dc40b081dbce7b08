using S4.Core;
using BRASATRA.Sync.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace App.Ui
{
  /// <summary>
  /// The panel of one library item in the list: its picture on the left, its texts beside it. A
  /// click selects the item, or deselects it when it is selected; a double click chooses it.
  /// </summary>
  public class ItemPanelView : UserControl, IItemPanelView, IListItemView
  {
    internal const int PanelHeight = 60;

    private bool _selected;

    private PictureBox _pictureBox;
    private TableLayoutPanel _tableLayoutPanelTexts;
    private Label _labelName;
    private Label _labelCreator;
    private Label _labelVersion;
    private Label _labelId;
    private Label _labelLibraryVersion;
    private Label _labelPlugins;

    public ItemPanelView()
    {
      InitializeComponents();
      SetSelected(false);
    }

    public object ViewHost
    {
      get { return this; }
    }

    public event Action Selected;

    public event Action Deselected;

    public event Action Chosen;

    public void SetName(string name) => _labelName.Text = name;

    public void SetCreator(string creator) => _labelCreator.Text = creator;

    public void SetVersion(string version) => _labelVersion.Text = version;

    public void SetId(string id) => _labelId.Text = id;

    public void SetLibraryVersion(string version) => _labelLibraryVersion.Text = version;

    public void SetPlugins(IEnumerable<IPluginMetadata> plugins)
    {
      _labelPlugins.Text = string.Join(", ", plugins.Select(plugin => plugin.DefaultName + " " + plugin.Version));
    }

    public void SetPicture(Image picture) => _pictureBox.Image = picture;

    public void SetSelected(bool selected)
    {
      _selected = selected;
      BackColor = selected ? SystemColors.Highlight : SystemColors.Window;
      ForeColor = selected ? SystemColors.HighlightText : SystemColors.WindowText;
    }

    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);
      EventRaiser.Raise(_selected ? Deselected : Selected);
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      EventRaiser.Raise(Chosen);
    }

    private Label CreateLabel(string name)
    {
      return new Label { Name = name, Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft };
    }

    private void InitializeComponents()
    {
      this._pictureBox = new PictureBox();
      this._tableLayoutPanelTexts = new TableLayoutPanel();
      this._labelName = CreateLabel("_labelName");
      this._labelCreator = CreateLabel("_labelCreator");
      this._labelVersion = CreateLabel("_labelVersion");
      this._labelId = CreateLabel("_labelId");
      this._labelLibraryVersion = CreateLabel("_labelLibraryVersion");
      this._labelPlugins = CreateLabel("_labelPlugins");
      this._tableLayoutPanelTexts.SuspendLayout();
      this.SuspendLayout();
      this._labelName.Font = new Font(this.Font, FontStyle.Bold);
      this._pictureBox.Dock = DockStyle.Left;
      this._pictureBox.Name = "_pictureBox";
      this._pictureBox.Size = new Size(PanelHeight, PanelHeight);
      this._pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
      // Name and creator, version and hash, library version and plug-ins: two columns of three rows.
      this._tableLayoutPanelTexts.ColumnCount = 2;
      this._tableLayoutPanelTexts.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      this._tableLayoutPanelTexts.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      this._tableLayoutPanelTexts.RowCount = 3;
      for (var row = 0; row < 3; row++)
        this._tableLayoutPanelTexts.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      this._tableLayoutPanelTexts.Controls.Add(this._labelName, 0, 0);
      this._tableLayoutPanelTexts.Controls.Add(this._labelCreator, 1, 0);
      this._tableLayoutPanelTexts.Controls.Add(this._labelVersion, 0, 1);
      this._tableLayoutPanelTexts.Controls.Add(this._labelId, 1, 1);
      this._tableLayoutPanelTexts.Controls.Add(this._labelLibraryVersion, 0, 2);
      this._tableLayoutPanelTexts.Controls.Add(this._labelPlugins, 1, 2);
      this._tableLayoutPanelTexts.Dock = DockStyle.Fill;
      this._tableLayoutPanelTexts.Name = "_tableLayoutPanelTexts";
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Controls.Add(this._tableLayoutPanelTexts);
      this.Controls.Add(this._pictureBox);
      this.Name = "ItemPanelView";
      this.Size = new Size(370, PanelHeight);
      // A click or double click anywhere on the panel counts as one on the panel.
      foreach (var control in new Control[] { this._pictureBox, this._tableLayoutPanelTexts }.Concat(this._tableLayoutPanelTexts.Controls.Cast<Control>()))
      {
        control.Click += (sender, e) => OnClick(e);
        control.DoubleClick += (sender, e) => OnDoubleClick(e);
      }
      this._tableLayoutPanelTexts.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
