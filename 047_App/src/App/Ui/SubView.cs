using S4.Core;
using BRASATRA.Sync.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Resources = BRASATRA.Sync.UI.WinForms.Properties.Resources;

namespace App.Ui
{
  /// <summary>
  /// The prefilter: a drop-down list whose first entry shows all items and whose other entries
  /// are the terms (manufacturers) to narrow the list to. Choosing an entry raises TermsChosen with the
  /// chosen term, or with no term for the first entry.
  /// </summary>
  public class SubView : UserControl, ISubView
  {
    private Action<IEnumerable<string>> _termsChosen;

    private bool _filling;

    private ComboBox _comboTerms;

    public SubView()
    {
      InitializeComponents();
      SetTerms(new string[0]);
    }

    public event Action<IEnumerable<string>> TermsChosen
    {
      add { _termsChosen += value; }
      remove { _termsChosen -= value; }
    }

    /// <summary>
    /// Keeps the chosen term while it is still offered; otherwise goes back to all items and says
    /// so.
    /// </summary>
    public void SetTerms(IEnumerable<string> terms)
    {
      var chosen = _comboTerms.SelectedIndex > 0 ? (string)_comboTerms.SelectedItem : null;
      var offered = terms.ToArray();
      _filling = true;
      _comboTerms.BeginUpdate();
      _comboTerms.Items.Clear();
      _comboTerms.Items.Add(Resources.PrefilterrViewAllItemText);
      _comboTerms.Items.AddRange(offered);
      _comboTerms.SelectedIndex = chosen != null && offered.Contains(chosen) ? Array.IndexOf(offered, chosen) + 1 : 0;
      _comboTerms.EndUpdate();
      _filling = false;
      if (chosen != null && _comboTerms.SelectedIndex == 0)
        RaiseTermsChosen();
    }

    private void ComboTerms_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_filling)
        RaiseTermsChosen();
    }

    private void RaiseTermsChosen()
    {
      var terms = _comboTerms.SelectedIndex > 0 ? new[] { (string)_comboTerms.SelectedItem } : new string[0];
      EventRaiser.Raise(_termsChosen, (IEnumerable<string>)terms);
    }

    private void InitializeComponents()
    {
      this._comboTerms = new ComboBox();
      this.SuspendLayout();
      this._comboTerms.Dock = DockStyle.Fill;
      this._comboTerms.DropDownStyle = ComboBoxStyle.DropDownList;
      this._comboTerms.Name = "_comboTerms";
      this._comboTerms.SelectedIndexChanged += ComboTerms_SelectedIndexChanged;
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Controls.Add(this._comboTerms);
      this.Name = "SubView";
      this.Size = new System.Drawing.Size(250, 21);
      this.ResumeLayout(false);
    }
  }
}
