/*
 * A WinForms pager control with six navigation buttons (start, fast back, back, forward, fast
 * forward, end) and a "current / total" label. Buttons, the PageUp, PageDown, Home and End keys,
 * and the mouse wheel never change the page themselves; they only raise PageRequested with a
 * target page. The page changes only through the CurrentPage setter or SetPageCount, and both call
 * UpdateButtons to refresh which buttons are enabled, where focus sits and the label text. Pages
 * are numbered from 1, and 0 stands for "no page" when the count is 0.
 */
using S4.Core;
using BRASATRA.Sync.UI.Interfaces;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using S4.GUI.WinForms;

namespace App.Ui
{
  public sealed class PaginationView : UserControl, IPaginationView, IUiControl
  {
    /// <summary>
    /// Current page, 1-based; the setter keeps it within 0.._pageCount, and SetPageCount only
    /// lowers it.
    /// </summary>
    private int _currentPage;
    private int _pageCount;

    /// <summary>
    /// Set by DetermineDisabledButtons when a focused button is about to be disabled, and read
    /// right after by RestoreButtonFocus.
    /// </summary>
    private bool _hasBackwardFocus;
    private bool _hasForwardFocus;

    /// <summary>
    /// Backing delegate for PageRequested; it changes only through the compare-exchange loops in
    /// the event accessors.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Action<int> _pageRequested;

    private Button _buttonForward;
    private Button _buttonBackward;
    private Button _buttonFastForward;
    private Button _buttonFastBackward;
    private Button _buttonEnd;
    private Button _buttonStart;
    private Label _labelCurrentTotal;
    private Panel _panelText;
    private TableLayoutPanel _tableLayoutPanelButtons;
    private IContainer components = null;

    /// <summary>
    /// UpdateButtons runs after the controls exist so the initial 0 / 0 state applies: with page 0
    /// and count 0, every button is disabled and the label reads "0 / 0".
    /// </summary>
    public PaginationView()
    {
      InitializeComponents();
      UpdateButtons();
    }

    public int CurrentPage
    {
      get { return _currentPage; }
      // Valid values are 1..PageCount, or exactly 0 when PageCount is 0; with PageCount 10, both 0
      // and 11 throw.
      set
      {
        if (value < 0 || value > _pageCount)
        {
          throw new ArgumentOutOfRangeException("value", "CurrentPage must not be smaller than 0 or larger than PageCount.");
        }

        if (value == 0 && _pageCount > 0)
        {
          throw new ArgumentOutOfRangeException("value", "CurrentPage may be equal to 0 only if PageCount is equal to 0.");
        }

        _currentPage = value;

        UpdateButtons();
        // Makes the control a tab stop once a page is set; the factory creates it with TabStop
        // off.
        TabStop = true;
      }
    }

    public object ViewHost
    {
      get { return this; }
    }

    public event Action<int> PageRequested
    {
      // Lock-free subscribe: it reads the delegate, builds the combined one, and swaps it in only
      // if no other thread changed the field in between, retrying otherwise so no subscription is
      // lost.
      add
      {
        Action<int> orig;
        Action<int> curr = _pageRequested;
        do
        {
          orig = curr;
          Action<int> comb = (Action<int>)Delegate.Combine(orig, value);
          // CompareExchange returns the value it found; if that equals orig, the swap happened and
          // the loop ends.
          curr = Interlocked.CompareExchange(ref _pageRequested, comb, orig);
        } while (curr != orig);
      }
      // Lock-free unsubscribe, using the same retry loop as add.
      remove
      {
        Action<int> orig;
        Action<int> curr = _pageRequested;
        do
        {
          orig = curr;
          Action<int> rem = (Action<int>)Delegate.Remove(orig, value);
          curr = Interlocked.CompareExchange(ref _pageRequested, rem, orig);
        } while (curr != orig);
      }
    }

    /// <summary>
    /// Lowers the current page if it now exceeds the count, e.g. page 8 with a new count of 5
    /// becomes page 5; it raises no PageRequested.
    /// </summary>
    public void SetPageCount(int pageCount)
    {
      if (pageCount < 0)
      {
        throw new ArgumentOutOfRangeException("pageCount", "PageCount must not be negative.");
      }

      _pageCount  = pageCount;
      _currentPage = Math.Min(_currentPage, _pageCount);

      UpdateButtons();
    }

    /// <summary>
    /// Prior and Next are PageUp and PageDown. They reuse the click handlers, whose own guards
    /// apply because disabled buttons don't block keys. Home is skipped when there are no pages,
    /// since page 1 wouldn't exist; End then requests page 0.
    /// </summary>
    public void HandleKeyDown(KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Prior:
          ButtonBackward_Click();
          break;
        case Keys.Next:
          ButtonForward_Click();
          break;
        case Keys.Home:
          if (_pageCount > 0)
            ButtonStart_Click();
          break;
        case Keys.End:
          ButtonEnd_Click();
          break;
      }
    }

    /// <summary>
    /// Reacts only to a delta of exactly 120 or -120: wheel up goes back one page and wheel down
    /// goes forward one. Any other delta, such as 240 from a fast spin, is ignored.
    /// </summary>
    public void HandleMouseWheel(MouseEventArgs e)
    {
      if (e.Delta == 120)
        ButtonBackward_Click();

      if (e.Delta == -120)
        ButtonForward_Click();
    }

    /// <summary>
    /// Called after every change to the page or count, so the enabled state, focus and label always
    /// match the fields.
    /// </summary>
    private void UpdateButtons()
    {
      UpdateButtonState();
      UpdateCurrentTotalText();
    }

    /// <summary>
    /// The order matters: focus must be checked while the buttons are still enabled, because once a
    /// focused button is disabled its Focused state can no longer be read here.
    /// </summary>
    private void UpdateButtonState()
    {
      DetermineDisabledButtons();
      UpdateControlState();
      RestoreButtonFocus();
    }

    private void DetermineDisabledButtons()
    {
      _hasForwardFocus  = false;
      _hasBackwardFocus = false;

      // At page 1 all three backward buttons are about to be disabled, so note whether one of them
      // holds focus.
      if (_currentPage == 1 && (_buttonStart.Focused || _buttonBackward.Focused || _buttonFastBackward.Focused))
      {
        _hasBackwardFocus = true;
      }

      // At the last page the forward buttons are about to be disabled; with page 0 of 0 this also
      // holds.
      if (_currentPage == _pageCount && (_buttonEnd.Focused || _buttonForward.Focused || _buttonFastForward.Focused))
      {
        _hasForwardFocus = true;
      }
    }

    private void UpdateControlState()
    {
      // Backward navigation needs a page before the current one. Forward buttons are enabled
      // whenever the page isn't the last, e.g. at page 3 of 3 they are disabled, and at 0 of 0
      // everything is disabled.
      _buttonStart.Enabled        = _currentPage > 1;
      _buttonFastBackward.Enabled = _currentPage > 1;
      _buttonBackward.Enabled     = _currentPage > 1;

      _buttonForward.Enabled     = _currentPage != _pageCount;
      _buttonFastForward.Enabled = _currentPage != _pageCount;
      _buttonEnd.Enabled         = _currentPage != _pageCount;
    }

    /// <summary>
    /// Moves focus to the button of the opposite direction, so focus isn't left on a disabled
    /// button: a lost backward focus goes to forward, and a lost forward focus goes to backward.
    /// </summary>
    private void RestoreButtonFocus()
    {
      if (_hasBackwardFocus)
        _buttonForward.Focus();

      if (_hasForwardFocus)
        _buttonBackward.Focus();
    }

    private void UpdateCurrentTotalText()
    {
      // For example, page 3 of 10 shows "3 / 10".
      _labelCurrentTotal.Text = string.Format("{0} / {1}", _currentPage, _pageCount);
    }

    /// <summary>
    /// The optional parameters let the key and wheel handlers call this without event arguments.
    /// </summary>
    private void ButtonStart_Click(object sender = null, EventArgs e = null)
    {
      EventRaiser.Raise(_pageRequested, 1);
    }

    /// <summary>
    /// Jumps back five pages but not below 1: page 9 requests 4, page 3 requests 1.
    /// </summary>
    private void ButtonFastBackward_Click(object sender, EventArgs e)
    {
      EventRaiser.Raise(_pageRequested, Math.Max(1, _currentPage - 5));
    }

    private void ButtonBackward_Click(object sender = null, EventArgs e = null)
    {
      // Guarded because keys and the wheel reach this even when the button is disabled.
      if (_currentPage > 1)
        EventRaiser.Raise(_pageRequested, _currentPage - 1);
    }

    private void ButtonForward_Click(object sender = null, EventArgs e = null)
    {
      // The same guard as backward: on the last page, or with no pages, nothing is raised.
      if (_currentPage < _pageCount)
        EventRaiser.Raise(_pageRequested, _currentPage + 1);
    }

    private void ButtonFastForward_Click(object sender, EventArgs e)
    {
      // Jumps forward five pages but not past the end: page 8 of 10 requests 10.
      EventRaiser.Raise(_pageRequested, Math.Min(_pageCount, _currentPage + 5));
    }

    private void ButtonEnd_Click(object sender = null, EventArgs e = null)
    {
      // Requests the last page even if it is already current; this can happen only via the End
      // key, since the button is disabled then.
      EventRaiser.Raise(_pageRequested, _pageCount);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout. The six buttons sit in a seven-column table with six equal percent
    /// columns and a zero-width seventh, and the label sits in a panel anchored to the top right.
    /// Layout is suspended while the properties are set and resumed at the end.
    /// </summary>
    private void InitializeComponents()
    {
      this._buttonForward = new Button();
      this._buttonBackward = new Button();
      this._buttonFastForward = new Button();
      this._buttonFastBackward = new Button();
      this._buttonEnd = new Button();
      this._buttonStart = new Button();
      this._labelCurrentTotal = new Label();
      this._panelText = new Panel();
      this._tableLayoutPanelButtons = new TableLayoutPanel();
      this._panelText.SuspendLayout();
      this._tableLayoutPanelButtons.SuspendLayout();
      this.SuspendLayout();
      this._buttonForward.Dock = DockStyle.Fill;
      this._buttonForward.FlatStyle = FlatStyle.System;
      // Every button caption is a single character drawn in the Webdings symbol font at 12 points.
      this._buttonForward.Font = new Font("Webdings", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(2)));
      this._buttonForward.Location = new Point(117, 3);
      this._buttonForward.Name = "_buttonForward";
      this._buttonForward.Size = new System.Drawing.Size(32, 23);
      this._buttonForward.TabIndex = 3;
      this._buttonForward.Text = "4";
      this._buttonForward.UseVisualStyleBackColor = true;
      this._buttonForward.Click += ButtonForward_Click;
      this._buttonBackward.Dock = DockStyle.Fill;
      this._buttonBackward.FlatStyle = FlatStyle.System;
      this._buttonBackward.Font = new Font("Webdings", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(2)));
      this._buttonBackward.Location = new Point(79, 3);
      this._buttonBackward.Name = "_buttonBackward";
      this._buttonBackward.Size = new System.Drawing.Size(32, 23);
      this._buttonBackward.TabIndex = 2;
      this._buttonBackward.Text = "3";
      this._buttonBackward.UseVisualStyleBackColor = true;
      this._buttonBackward.Click += ButtonBackward_Click;
      this._buttonFastForward.Dock = DockStyle.Fill;
      this._buttonFastForward.FlatStyle = FlatStyle.System;
      this._buttonFastForward.Font = new Font("Webdings", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(2)));
      this._buttonFastForward.Location = new Point(155, 3);
      this._buttonFastForward.Name = "_buttonFastForward";
      this._buttonFastForward.Size = new System.Drawing.Size(32, 23);
      this._buttonFastForward.TabIndex = 4;
      this._buttonFastForward.Text = "8";
      this._buttonFastForward.TextAlign = ContentAlignment.BottomCenter;
      this._buttonFastForward.UseVisualStyleBackColor = true;
      this._buttonFastForward.Click += ButtonFastForward_Click;
      this._buttonFastBackward.Dock = DockStyle.Fill;
      this._buttonFastBackward.FlatStyle = FlatStyle.System;
      this._buttonFastBackward.Font = new Font("Webdings", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(2)));
      this._buttonFastBackward.Location = new Point(41, 3);
      this._buttonFastBackward.Name = "_buttonFastBackward";
      this._buttonFastBackward.Size = new System.Drawing.Size(32, 23);
      this._buttonFastBackward.TabIndex = 1;
      this._buttonFastBackward.Text = "7";
      this._buttonFastBackward.TextAlign = ContentAlignment.BottomCenter;
      this._buttonFastBackward.UseVisualStyleBackColor = true;
      this._buttonFastBackward.Click += ButtonFastBackward_Click;
      this._buttonEnd.Dock = DockStyle.Fill;
      this._buttonEnd.FlatStyle = FlatStyle.System;
      this._buttonEnd.Font = new Font("Webdings", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(2)));
      this._buttonEnd.Location = new Point(193, 3);
      this._buttonEnd.Name = "_buttonEnd";
      this._buttonEnd.Size = new System.Drawing.Size(32, 23);
      this._buttonEnd.TabIndex = 5;
      this._buttonEnd.Text = ":";
      this._buttonEnd.TextAlign = ContentAlignment.BottomCenter;
      this._buttonEnd.UseVisualStyleBackColor = true;
      this._buttonEnd.Click += ButtonEnd_Click;
      this._buttonStart.Dock = DockStyle.Fill;
      this._buttonStart.FlatStyle = FlatStyle.System;
      this._buttonStart.Font = new Font("Webdings", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(2)));
      this._buttonStart.Location = new Point(3, 3);
      this._buttonStart.Name = "_buttonStart";
      this._buttonStart.Size = new System.Drawing.Size(32, 23);
      this._buttonStart.TabIndex = 0;
      this._buttonStart.Text = "9";
      this._buttonStart.TextAlign = ContentAlignment.BottomCenter;
      this._buttonStart.UseVisualStyleBackColor = true;
      this._buttonStart.Click += ButtonStart_Click;
      this._labelCurrentTotal.Dock = DockStyle.Fill;
      this._labelCurrentTotal.Location = new Point(0, 0);
      this._labelCurrentTotal.Name = "_labelCurrentTotal";
      this._labelCurrentTotal.Size = new System.Drawing.Size(66, 23);
      this._labelCurrentTotal.TabIndex = 6;
      // Design-time placeholder; the constructor replaces it through UpdateCurrentTotalText.
      this._labelCurrentTotal.Text = "999 / 999";
      this._labelCurrentTotal.TextAlign = ContentAlignment.MiddleRight;
      this._panelText.Anchor = (((AnchorStyles.Top | AnchorStyles.Right)));
      this._panelText.Controls.Add(this._labelCurrentTotal);
      this._panelText.Location = new Point(301, 3);
      this._panelText.Name = "_panelText";
      this._panelText.Size = new System.Drawing.Size(66, 23);
      this._panelText.TabIndex = 8;
      this._tableLayoutPanelButtons.Anchor = ((AnchorStyles.Top | ((AnchorStyles.Left | AnchorStyles.Right))));
      this._tableLayoutPanelButtons.ColumnCount = 7;
      this._tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
      this._tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
      this._tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
      this._tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
      this._tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
      this._tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66667F));
      this._tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
      // The cell positions, not the order of these Add calls, set the visual order. Tab order
      // follows TabIndex from Start (0) through End (5).
      this._tableLayoutPanelButtons.Controls.Add(this._buttonEnd, 5, 0);
      this._tableLayoutPanelButtons.Controls.Add(this._buttonFastForward, 4, 0);
      this._tableLayoutPanelButtons.Controls.Add(this._buttonForward, 3, 0);
      this._tableLayoutPanelButtons.Controls.Add(this._buttonBackward, 2, 0);
      this._tableLayoutPanelButtons.Controls.Add(this._buttonStart, 0, 0);
      this._tableLayoutPanelButtons.Controls.Add(this._buttonFastBackward, 1, 0);
      this._tableLayoutPanelButtons.Location = new Point(69, 0);
      this._tableLayoutPanelButtons.Name = "_tableLayoutPanelButtons";
      this._tableLayoutPanelButtons.RowCount = 1;
      this._tableLayoutPanelButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      this._tableLayoutPanelButtons.Size = new System.Drawing.Size(232, 29);
      this._tableLayoutPanelButtons.TabIndex = 9;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      // Scales the control by screen DPI relative to the 96 DPI it was laid out at.
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Controls.Add(this._tableLayoutPanelButtons);
      this.Controls.Add(this._panelText);
      this.Name = "PaginationView";
      this.Size = new System.Drawing.Size(370, 29);
      this._panelText.ResumeLayout(false);
      this._tableLayoutPanelButtons.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
