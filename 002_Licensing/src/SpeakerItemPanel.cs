/*
 * Drives one item panel: it creates a view, fills it once from the item's fields and keeps the
 * view's selected state matched to a shared selection model. The view's Selected and Deselected
 * events add or remove the item in the model, and the model's SelectionChanged re-evaluates
 * selection by comparing Ids. Chosen is forwarded as SelectionRequested. Dispose unsubscribes from
 * the model's SelectionChanged, while the view handlers stay attached.
 */
using BRASATRA.Focus.GUI.Interfaces;
using S4.Core;
using s4sy;
using Geometry;
using System;
using System.Linq;

namespace Licensing
{
    class SpeakerItemPanel
       : s4synui.IItemPanelController
       , IDisposable
    {
        private readonly IEntryProvider pluginInfoGenerator;
        private readonly s4syui.IItemPanelView view;
        IQueryResult item;
        s4synui.ISelection model;

        public SpeakerItemPanel(IQueryResult item, s4syui.IItemPanelViewFactory itemPanelViewFactory, s4synui.ISelection model, IEntryProvider pluginInfoGenerator)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(model, "model");
            Validation.ArgumentGuard.ThrowIfNullNamed(item, "item");
            Validation.ArgumentGuard.ThrowIfNullNamed(itemPanelViewFactory, "itemPanelViewFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(pluginInfoGenerator, "pluginInfoGenerator");

            this.Item = item;
            this.Model = model;
            this.pluginInfoGenerator = pluginInfoGenerator;

            // The view must exist before InitializeView and the event wiring below.
            view = itemPanelViewFactory.CreateView();

            InitializeView();
            Model.SelectionChanged += (UpdateSelection);
            view.Selected += (OnFirstViewAction);
            view.Deselected += (OnSecondViewAction);
            view.Chosen += (OnItemChosen);

            // The initial sync makes a panel built for an already selected item show as selected.
            this.UpdateSelection();
        }

        private IQueryResult Item
        {
            get
            {
                return item;
            }

            set
            {
                item = value;
            }
        }

        private s4synui.ISelection Model
        {
            get
            {
                return model;
            }

            set
            {
                model = value;
            }
        }

        /// <summary>
        /// The next UpdateSelection overwrites this value.
        /// </summary>
        public void SetSelected(bool visible)
        {
            view.SetSelected(visible);
        }

        public object PanelValue => view;

        public event Action<IQueryResult> SelectionRequested;

        public void Dispose()
        {
            Model.SelectionChanged -= (UpdateSelection);
        }

        private void InitializeView()
        {
            view.SetVersion(Item.Version);
            view.SetCreator(Item.Creator);
            view.SetName(Item.Name);
            // First() throws if Images is empty, so every item must carry at least one entry there.
            view.SetPicture(Item.Images.First().Picture);
            ShowIdPrefix();

            // When the flag is absent the library version is never set on the view.
            if (Item.Flags.Keys.Contains("ExternalSpeakerDllVersion"))
            {
                view.SetLibraryVersion(Item.Flags["ExternalSpeakerDllVersion"]);
            }

            view.SetPlugins(pluginInfoGenerator.GetPluginMetadata(Item));
        }

        private void ShowIdPrefix()
        {
            // Shows at most the first four characters; an id "a1b2c3" shows "a1b2", and shorter
            // ids show in full.
            view.SetId(new string(Item.Id.Take(4).ToArray()));
        }

        private void UpdateSelection()
        {
            // Model must also implement IItemCollection or the cast throws InvalidCastException.
            // Matching is by Id, not by reference.
            view.SetSelected(((s4synui.IItemCollection)Model).SelectedItems.Any(HasSameId));
        }

        /// <summary>
        /// Only changes the model; the view's selected state is set in UpdateSelection.
        /// </summary>
        private void OnFirstViewAction()
        {
            ((s4synui.IItemCollection)Model).SelectItem(Item);
        }

        private void OnSecondViewAction()
        {
            ((s4synui.IItemCollection)Model).DeselectItem(Item);
        }

        /// <summary>
        /// Separate from selection: hands the item to SelectionRequested subscribers.
        /// </summary>
        private void OnItemChosen()
        {
            EventRaiser.Raise(SelectionRequested, Item);
        }

        /// <summary>
        /// Uses string equality on Id, so case or whitespace differences make ids distinct.
        /// </summary>
        private bool HasSameId(IQueryResult other)
        {
            return other.Id == Item.Id;
        }
    }
}
