/*
 * Exported for composition, it holds the theme manager and the project settings and builds a new
 * MessagesView on each CreateView call.
 */
using System.ComponentModel.Composition;
using s4dti;

namespace Licensing
{
    [Export]
    internal class MessagesViewFactory : IHasBinding
    {
        private readonly ThemeManager _themeManager;
        private readonly IProjectSettings _projectSettings;

        public MessagesViewFactory(ThemeManager formFactory, IProjectSettings engineeringFont)
        {
            _themeManager = formFactory;
            _projectSettings = engineeringFont;
        }

        public IDataBinding CreateView()
        {
            return new MessagesView(_themeManager, _projectSettings);
        }
    }
}
