using S4.Core;
using BRASATRA.Sync.UI.Interfaces;
using System;
using System.Windows.Forms;

namespace App.Ui
{
  /// <summary>
  /// The check box that limits the listed system definitions to those having the dialog's flags.
  /// Every change of its state, by the user or from the filter, raises StateChanged.
  /// </summary>
  public class FlagFilterView : CheckBox, IFlagSelectionState
  {
    public FlagFilterView()
    {
      this.AutoSize = true;
      this.Name = "FlagFilterView";
      this.Text = "Only systems for linear sub-arrays";
    }

    public event Action StateChanged;

    public object ViewHost
    {
      get { return this; }
    }

    public bool IsChecked
    {
      get { return Checked; }
      set { Checked = value; }
    }

    protected override void OnCheckedChanged(EventArgs e)
    {
      base.OnCheckedChanged(e);
      EventRaiser.Raise(StateChanged);
    }
  }
}
