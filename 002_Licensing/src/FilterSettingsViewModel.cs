/*
 * Drives a selection editor for a group node whose Parent marks which of its children is chosen.
 * The constructor fills the editor with the children's labels, shows the current choice, then
 * listens in both directions. Node modifications re-sync the editor's index, and an editor
 * selection sets the node's Parent and calls Start on the undo/redo worker. Dispose removes both
 * handlers.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using System.Linq;
    using s4fgi;

    internal class FilterSettingsViewModel : IStringHandle, System.IDisposable
    {
        private readonly IGroupNode inputFilterSettings;
        private readonly Persistence2.IWorker undoRedoHandler;
        private readonly IFilterSettingsEditor editorView;

        public FilterSettingsViewModel(IGroupNode inputFilterSettings, IFilterSettingsEditorFactory editorViewFactory, Persistence2.IWorker undoRedoHandler)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(inputFilterSettings, "inputFilterSettings");
            Validation.ArgumentGuard.ThrowIfNullNamed(editorViewFactory, "editorViewFactory");
            Validation.ArgumentGuard.ThrowIfNullNamed(undoRedoHandler, "undoRedoHandler");

            this.inputFilterSettings = inputFilterSettings;
            this.undoRedoHandler = undoRedoHandler;
            this.editorView = editorViewFactory.CreateEditor();

            this.editorView.Caption = this.inputFilterSettings.Name;

            this.editorView.SetItems(this.Items.Select(item => item.Label));
            this.UpdateSelection();
            this.inputFilterSettings.Modified += this.UpdateSelection;
            this.editorView.SelectionChanged += this.OnSelectionChanged;
        }

        private System.Collections.Generic.List<ILabelled> Items
        {
            get
            {
                // The list is rebuilt from Children on each access, so its indices match the
                // labels given to the editor only while the children stay the same.
                return this.inputFilterSettings.Children.ToList();
            }
        }

        public object Content
        {
            get
            {
                return this.editorView.GetView();
            }
        }

        public void Dispose()
        {
            this.inputFilterSettings.Modified -= this.UpdateSelection;
            this.editorView.SelectionChanged -= this.OnSelectionChanged;
        }

        private void OnSelectionChanged()
        {
            // SelectedIndex must be a valid index into the children, because the list indexer
            // throws for any other value.
            var selected = this.Items[this.editorView.SelectedIndex];
            // Reselecting the current parent does nothing, so Start is not called.
            if (this.inputFilterSettings.Parent != selected)
            {
                this.inputFilterSettings.Parent = selected;
                this.undoRedoHandler.Start();
            }
        }

        private void UpdateSelection()
        {
            // With no parent set, the editor keeps its previous index. A parent that is not among
            // the children makes IndexOf return -1.
            if (this.inputFilterSettings.Parent != null)
            {
                this.editorView.SelectedIndex = this.Items.IndexOf(this.inputFilterSettings.Parent);
            }
        }
    }
}
