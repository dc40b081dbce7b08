using S4.Core;
using BRASATRA.Focus.GUI.Interfaces;
using System;
using System.Windows.Forms;

namespace App.Ui
{
  /// <summary>
  /// The dialog content for choosing a system definition, for inserting a sound source and for
  /// changing a placed one's system: the search box and the prefilter on top, the flag check box
  /// under them, the list of system definitions and the Use and Cancel buttons below.
  /// </summary>
  public class SystemDefinitionSelectorView : UserControl, ISelectSystemDefinitionView, IChangeSystemView
  {
    private Panel _panelSearchTerm;
    private Panel _panelPrefilter;
    private Panel _panelFlagFilter;
    private Panel _panelQueryResult;
    private Panel _panelButtons;
    private Button _buttonUse;
    private Button _buttonCancel;

    public SystemDefinitionSelectorView()
    {
      InitializeComponents();
    }

    public object View
    {
      get { return this; }
    }

    public event Action CancelSelection;

    public event Action UseSelectedItems;

    public void EnableUseSelectedItems(bool enabled) => _buttonUse.Enabled = enabled;

    public void ShowSearchTermFilterView(object searchTermFilterView) => ShowIn(_panelSearchTerm, searchTermFilterView);

    public void ShowPrefilterView(object prefilterView) => ShowIn(_panelPrefilter, prefilterView);

    public void ShowQueryResultView(object queryResultView) => ShowIn(_panelQueryResult, queryResultView);

    public void ShowFlagFilterView(object flagFilterView) => ShowIn(_panelFlagFilter, flagFilterView);

    private static void ShowIn(Panel panel, object view)
    {
      var control = (Control)view;
      control.Dock = DockStyle.Fill;
      panel.Controls.Clear();
      panel.Controls.Add(control);
    }

    private void ButtonUse_Click(object sender, EventArgs e) => EventRaiser.Raise(UseSelectedItems);

    private void ButtonCancel_Click(object sender, EventArgs e) => EventRaiser.Raise(CancelSelection);

    private void InitializeComponents()
    {
      this._panelSearchTerm = new Panel();
      this._panelPrefilter = new Panel();
      this._panelFlagFilter = new Panel();
      this._panelQueryResult = new Panel();
      this._panelButtons = new Panel();
      this._buttonUse = new Button();
      this._buttonCancel = new Button();
      this._panelButtons.SuspendLayout();
      this.SuspendLayout();
      this._panelSearchTerm.Dock = DockStyle.Top;
      this._panelSearchTerm.Name = "_panelSearchTerm";
      this._panelSearchTerm.Size = new System.Drawing.Size(400, 25);
      this._panelPrefilter.Dock = DockStyle.Top;
      this._panelPrefilter.Name = "_panelPrefilter";
      this._panelPrefilter.Size = new System.Drawing.Size(400, 25);
      this._panelFlagFilter.Dock = DockStyle.Top;
      this._panelFlagFilter.Name = "_panelFlagFilter";
      this._panelFlagFilter.Size = new System.Drawing.Size(400, 25);
      this._panelQueryResult.Dock = DockStyle.Fill;
      this._panelQueryResult.Name = "_panelQueryResult";
      this._buttonUse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      // Off until an item is selected.
      this._buttonUse.Enabled = false;
      this._buttonUse.Location = new System.Drawing.Point(232, 6);
      this._buttonUse.Name = "_buttonUse";
      this._buttonUse.Size = new System.Drawing.Size(75, 23);
      this._buttonUse.TabIndex = 0;
      this._buttonUse.Text = "Use";
      this._buttonUse.Click += ButtonUse_Click;
      this._buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this._buttonCancel.Location = new System.Drawing.Point(313, 6);
      this._buttonCancel.Name = "_buttonCancel";
      this._buttonCancel.Size = new System.Drawing.Size(75, 23);
      this._buttonCancel.TabIndex = 1;
      this._buttonCancel.Text = "Cancel";
      this._buttonCancel.Click += ButtonCancel_Click;
      this._panelButtons.Controls.Add(this._buttonUse);
      this._panelButtons.Controls.Add(this._buttonCancel);
      this._panelButtons.Dock = DockStyle.Bottom;
      this._panelButtons.Name = "_panelButtons";
      this._panelButtons.Size = new System.Drawing.Size(400, 35);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      // Docked controls stack from the last added, so the top panels are added in reverse order.
      this.Controls.Add(this._panelQueryResult);
      this.Controls.Add(this._panelButtons);
      this.Controls.Add(this._panelFlagFilter);
      this.Controls.Add(this._panelPrefilter);
      this.Controls.Add(this._panelSearchTerm);
      this.Name = "SystemDefinitionSelectorView";
      this.Size = new System.Drawing.Size(400, 500);
      this._panelButtons.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
