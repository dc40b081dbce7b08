/*
 * Builds one AreaLayer per voice handle passed to CreateVisu. Every layer it creates shares the
 * highlight holder, theme manager and layer map given once to the constructor.
 */
using s4dti;

namespace Licensing
{
    /// <summary>
    ///     Creates a new instance of type <see cref="AreaLayer" />.
    /// </summary>
    internal class AreaLayerFactory
        : IResolver2<IVoiceHandle>
    {
        private readonly IValueHolder3 _highlightedArea;
        private readonly IIntMap _layerInfo;
        private readonly ThemeManager _themeManager;

        public AreaLayerFactory(IValueHolder3 highlightedArea, ThemeManager themeManager, IIntMap layerInfo)
        {
            _highlightedArea = highlightedArea;
            _themeManager = themeManager;
            _layerInfo = layerInfo;
        }

        /// <summary>
        /// No checks are made here. AreaLayer's constructor throws ArgumentNullException if the
        /// handle or any stored dependency is null.
        /// </summary>
        public IBackground CreateVisu(IVoiceHandle backingData)
        {
            return new AreaLayer(backingData, _highlightedArea, _themeManager, _layerInfo);
        }
    }
}
