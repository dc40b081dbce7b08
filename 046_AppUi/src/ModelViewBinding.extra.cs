/*
 * Two-way binding between the search settings' text and a search box view. Edits in the box update
 * the model, and model changes update the box.
 */
using BRASATRA.Sync.UI.Interfaces;
using ArgumentGuard = Geometry.ArgumentGuard;
namespace App.Ui
{
    internal class ModelViewBinding : IModelViewBinding
    {
        private readonly ISearchSettings model;
        private readonly ISearchTermBoxView view;

        public ModelViewBinding(ISearchSettings model, ISearchTermBoxView view)
        {
            ArgumentGuard.ThrowIfNullNamed(model, nameof(model));
            ArgumentGuard.ThrowIfNullNamed(view, nameof(view));

            this.model = model;
            this.view = view;

            this.view.SearchTextChanged += update_value;
            this.model.SettingsChanged += update_view;
            // The box starts with the model's text, not the other way round.
            update_view();
        }

        public object CurrentValue => view.ViewHost;

        private void update_view() => view.SearchTerm = model.SearchText;
        private void update_value() => this.model.SearchText = view.SearchTerm;
    }
}
