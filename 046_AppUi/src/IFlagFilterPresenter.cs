/*
 * Small contracts for the item list UI: per-item panel controllers, the list controller, the flag
 * filter presenter and the search box binding, each of which exposes a view object.
 */
using Item = s4sy.IQueryResult;
using BRASATRA.Sync.UI.Interfaces;
using System;

namespace App.Ui
{
    public interface IItemPanelController : IDisposable
    {
        object PanelValue { get; }

        event Action<Item> SelectionRequested;
		
        void SetSelected(bool selected);
    }

    public interface IItemListController
    {
        object ViewModel { get; }
		
        IListView GetView();

        event Action<Item> ItemSelected;
    }

    public interface IFlagFilterPresenter
    {
        object View { get; }
    }

    public interface IModelViewBinding
    {
        object CurrentValue { get; }
    }
}
