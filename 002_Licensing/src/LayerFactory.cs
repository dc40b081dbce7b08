/*
 * Exported through [Export]. Each CreateLayer call builds a new AxesLayer from the same three
 * stored dependencies, and that layer subscribes its own handlers to the shared meter values.
 */
using s4dti;
using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    ///     Creates new instances of type <see cref="AxesLayer" />.
    /// </summary>
    [Export]
    internal class LayerFactory
        : IModeProvider
    {
        private ThemeManager _themeManager;
        private IMeterValues _pointPositions;
        private IIntMap _layerInfo;

        public LayerFactory(ThemeManager themeManager, IMeterValues pointPositions, IIntMap layerInfo)
        {
            _themeManager = themeManager;
            _pointPositions = pointPositions;
            _layerInfo = layerInfo;
        }

        public AxesLayer CreateLayer()
        {
            return new AxesLayer(_themeManager, _pointPositions, _layerInfo);
        }
    }
}
