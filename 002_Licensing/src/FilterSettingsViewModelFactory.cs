/*
 * Creates a FilterSettingsViewModel for a given group node, passing along the editor view factory
 * and undo/redo worker it was built with, so every created view model shares those two services.
 */
namespace Licensing
{
    using System.ComponentModel.Composition;
    using s4fgi;

    [Export]
    internal class FilterSettingsViewModelFactory : IStringHandleFactory
    {
        private readonly IFilterSettingsEditorFactory editorViewFactory;
        private readonly Persistence2.IWorker undoRedoHandler;

        public FilterSettingsViewModelFactory(IFilterSettingsEditorFactory editorViewFactory, Persistence2.IWorker undoRedoHandler)
        {
            this.editorViewFactory = editorViewFactory;
            this.undoRedoHandler = undoRedoHandler;
        }

        public IStringHandle Create(IGroupNode inputFilterSettings)
        {
            return new FilterSettingsViewModel(inputFilterSettings, this.editorViewFactory, this.undoRedoHandler);
        }
    }
}
