using S4.Core;
using BRASATRA.Sync.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using S4.GUI.WinForms;
using Resources = BRASATRA.Sync.UI.WinForms.Properties.Resources;

namespace App.Ui
{
  /// <summary>
  /// The items of the current page, one panel under the other, with the page navigation below.
  /// Page Up/Down, Home/End and the mouse wheel go to the page navigation, the arrow keys ask for
  /// the next or previous item; the number of panels
  /// that fit is raised as a new page size whenever the list's height or the panel height changes.
  /// </summary>
  public class ItemListView : UserControl, IListView
  {
    private Action<int> _pageSizeChanged;

    private int _itemHeight;
    private int _pageSize;
    private object _paginationView;

    private Panel _panelItems;
    private Panel _panelPagination;
    private Label _labelMessage;

    public ItemListView()
    {
      InitializeComponents();
    }

    public object ViewHost
    {
      get { return this; }
    }

    public event Action<int> PageSizeChanged
    {
      add { _pageSizeChanged += value; }
      remove { _pageSizeChanged -= value; }
    }

    public event Action NextItemRequested;

    public event Action PreviousItemRequested;

    public void SetPaginationView(object paginationView)
    {
      _paginationView = paginationView;
      var control = (Control)paginationView;
      control.Dock = DockStyle.Fill;
      _panelPagination.Controls.Clear();
      _panelPagination.Controls.Add(control);
    }

    public void SetItemHeight(int itemHeight)
    {
      _itemHeight = itemHeight;
      UpdatePageSize();
    }

    public void ShowItems(IEnumerable<IListItemView> items)
    {
      var controls = items.Select(item => (Control)item.ViewHost).ToArray();
      ClearItems();
      // Docked controls stack from the last added, so they are added in reverse to show the first
      // item on top.
      foreach (var control in Enumerable.Reverse(controls))
      {
        control.Dock = DockStyle.Top;
        _panelItems.Controls.Add(control);
      }

      ShowMessage(controls.Length == 0 ? Resources.NoItemsAvailable : null);
    }

    public void ShowServerNotAvailable()
    {
      ClearItems();
      ShowMessage(Resources.ErrorMessage_ServerIsNotAvailable);
    }

    protected override bool IsInputKey(Keys keyData)
    {
      return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
    }

    /// <summary>
    /// The arrow keys move the selection by one item; the page keys go to the page navigation.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Down)
        EventRaiser.Raise(NextItemRequested);
      else if (e.KeyCode == Keys.Up)
        EventRaiser.Raise(PreviousItemRequested);
      else
        (_paginationView as IUiControl)?.HandleKeyDown(e);
      base.OnKeyDown(e);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      (_paginationView as IUiControl)?.HandleMouseWheel(e);
      base.OnMouseWheel(e);
    }

    private void ClearItems()
    {
      // The panels belong to their controllers, which dispose them; they are only taken out here.
      _panelItems.Controls.Clear();
    }

    private void ShowMessage(string message)
    {
      _labelMessage.Text = message ?? string.Empty;
      _labelMessage.Visible = message != null;
    }

    private void UpdatePageSize()
    {
      if (_itemHeight < 1)
        return;
      // At least one item per page, even when the list is lower than one panel.
      var pageSize = Math.Max(1, _panelItems.ClientSize.Height / _itemHeight);
      if (pageSize == _pageSize)
        return;
      _pageSize = pageSize;
      EventRaiser.Raise(_pageSizeChanged, pageSize);
    }

    private void PanelItems_Resize(object sender, EventArgs e)
    {
      UpdatePageSize();
    }

    private void InitializeComponents()
    {
      this._panelItems = new Panel();
      this._panelPagination = new Panel();
      this._labelMessage = new Label();
      this.SuspendLayout();
      this._labelMessage.Dock = DockStyle.Fill;
      this._labelMessage.Name = "_labelMessage";
      this._labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this._labelMessage.Visible = false;
      this._panelItems.AutoScroll = true;
      this._panelItems.Dock = DockStyle.Fill;
      this._panelItems.Name = "_panelItems";
      this._panelItems.Resize += PanelItems_Resize;
      this._panelPagination.Dock = DockStyle.Bottom;
      this._panelPagination.Name = "_panelPagination";
      this._panelPagination.Size = new System.Drawing.Size(370, 29);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Controls.Add(this._labelMessage);
      this.Controls.Add(this._panelItems);
      this.Controls.Add(this._panelPagination);
      this.Name = "ItemListView";
      this.Size = new System.Drawing.Size(370, 300);
      this.ResumeLayout(false);
    }
  }
}
