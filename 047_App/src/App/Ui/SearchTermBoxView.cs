/*
 * A WinForms search box made of a text box and a clear button. It exposes the text as SearchTerm
 * and relays each TextChanged of the box as SearchTextChanged. The clear button goes through the
 * SearchTerm setter, so clearing raises the event through the same path as typing. When focus
 * arrives without a mouse button held, the text is selected.
 */
using S4.Core;
using BRASATRA.Sync.UI.Interfaces;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace App.Ui
{
  public class SearchTermBoxView : UserControl, ISearchTermBoxView
  {
    /// <summary>
    /// Backing delegate for SearchTextChanged; it changes only through the compare-exchange loops
    /// in the accessors.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Action _textChanged;

    private TextBox   _searchBox;
    private Button    _buttonClear;
    private IContainer components = null;

    public SearchTermBoxView()
    {
      InitializeComponents();

      // Subscriptions are made after InitializeComponents, because the text box exists only from
      // then on.
      _searchBox.TextChanged += SearchBoxOnTextChanged;
      _searchBox.GotFocus    += new EventHandler(SearchBoxView_GotFocus);
    }

    public object ViewHost
    {
      get { return this; }
    }

    public string SearchTerm
    {
      get
      {
        return _searchBox.Text;
      }
      set
      {
        // Writes only when the text differs, so assigning the current value doesn't trigger a
        // TextChanged and with it SearchTextChanged.
        if (value != _searchBox.Text) {
          _searchBox.Text = value;
        }
      }
    }

    public event Action SearchTextChanged
    {
      // Lock-free subscribe: it retries the combine and swap until no other thread has changed the
      // delegate in between.
      add
      {
        Action orig;
        Action curr = _textChanged;
        do
        {
          orig = curr;
          Action comb = (Action)Delegate.Combine(orig, value);
          curr = Interlocked.CompareExchange(ref _textChanged, comb, orig);
        } while (curr != orig);
      }
      // Lock-free unsubscribe with the same retry loop.
      remove
      {
        Action orig;
        Action curr = _textChanged;
        do
        {
          orig = curr;
          Action rem = (Action)Delegate.Remove(orig, value);
          curr = Interlocked.CompareExchange(ref _textChanged, rem, orig);
        } while (curr != orig);
      }
    }

    private void SearchBoxOnTextChanged(object sender, EventArgs e) => EventRaiser.Raise(_textChanged);

    private void SearchBoxView_GotFocus(object sender, EventArgs e)
    {
      // Selects all text only when no mouse button is held, e.g. on focus by Tab, so a click that
      // places the caret isn't overridden.
      if (Control.MouseButtons == MouseButtons.None)
        _searchBox.SelectAll();
    }

    private void ButtonClear_Click(object sender, EventArgs e)
    {
      SearchTerm = string.Empty;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponents()
    {
      // Size, position and other properties come from the control's resources under the keys
      // "SearchBox", "buttonClear" and "$this".
      var resources = new global::System.ComponentModel.ComponentResourceManager(typeof(SearchTermBoxView));
      this._searchBox = new TextBox();
      this._buttonClear = new Button();
      this.SuspendLayout();
      resources.ApplyResources(this._searchBox, "SearchBox");
      this._searchBox.Name = "SearchBox";
      resources.ApplyResources(this._buttonClear, "buttonClear");
      this._buttonClear.FlatAppearance.BorderSize = 0;
      this._buttonClear.Image = BRASATRA.Sync.UI.WinForms.Properties.Resources.Close;
      this._buttonClear.Name = "buttonClear";
      this._buttonClear.UseVisualStyleBackColor = true;
      this._buttonClear.Click += ButtonClear_Click;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Controls.Add(this._buttonClear);
      this.Controls.Add(this._searchBox);
      this.Name = "SearchTermBoxView";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
