/*
 * Draws one arc-shaped fill for a voice handle, and shows it only while the shared highlight value
 * equals that handle's Tag. The constructor checks its arguments and stores them. It then
 * subscribes to the handle's Stopped event, the highlight's ValueChanged event and two theme
 * events, and fetches the fill paint. Finally it runs UpdateHighlight and UpdateArea so the first
 * drawn state matches the current data. Each Stopped event rebuilds the shape at the handle's
 * current Origin. Theme events only signal a content change, because the same paint object is
 * kept. Dispose removes all four handlers.
 */
using s4dtd;
using s4dtg;
using s4dti;
using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    ///     Represents the graphical depiction of a given <see cref="IVoiceHandle" /> backing type
    ///     and a given <see cref="IValueHolder3" />.
    /// </summary>
    internal class AreaLayer
        : VisualBase, IBackground, IChartElement, IDisposable
    {
        private readonly IVoiceHandle _coverageArea;
        private readonly IValueHolder3 _highlightedArea;
        private readonly IIntMap _layerInfo;
        /// <summary>
        /// Fetched once in the constructor and reused for every ArcShape. Its Magnitude is the id
        /// that OnThemePropertiesChanged looks for in the list of changed theme ids.
        /// </summary>
        private readonly IPaint _fillColor;
        /// <summary>
        /// Holds at most one shape, because UpdateArea clears the list before it adds.
        /// </summary>
        private readonly List<IAreaShape> _areas = new List<IAreaShape>();
        private readonly ThemeManager _themeManager;

        /// <summary>
        ///     Initializes a new instance of type <see cref="AreaLayer" />.
        /// </summary>
        /// <param name="coverageArea">
        ///     The <see cref="IVoiceHandle" /> backing instance.
        /// </param>
        /// <param name="highlightedArea">
        ///     The area to control whether this item is highlighted.
        /// </param>
        /// <param name="themeManager">
        ///     The object providing the theme properties.
        /// </param>
        /// <param name="layerInfo">
        ///     The information about the z-order layer of the scene.
        /// </param>
        public AreaLayer(IVoiceHandle coverageArea, IValueHolder3 highlightedArea,
            ThemeManager themeManager, IIntMap layerInfo)
        {
            // Points are given in data units, which AxesLayer, TickLine and EditNode also use.
            // GridLayer uses pixel units instead.
            PointUnit = s4dtg.Alignment2.Data;

            if (coverageArea == null)
            {
                throw new ArgumentNullException(nameof(coverageArea));
            }

            if (highlightedArea == null)
            {
                throw new ArgumentNullException(nameof(highlightedArea));
            }

            if (themeManager == null)
            {
                throw new ArgumentNullException(nameof(themeManager));
            }

            if (layerInfo == null)
            {
                throw new ArgumentNullException(nameof(layerInfo));
            }

            _coverageArea = coverageArea;
            _highlightedArea = highlightedArea;
            _themeManager = themeManager;
            _layerInfo = layerInfo;

            // The subscriptions come after all fields are assigned, because every handler reads
            // those fields.
            _coverageArea.Stopped += UpdateArea;
            _highlightedArea.ValueChanged += OnHighlightedAreaChanged;
            _themeManager.ThemeChanged += OnThemeChanged;

            _themeManager.ThemeIdsChanged += OnThemePropertiesChanged;

            // This must run before UpdateArea, which passes _fillColor into the new ArcShape.
            _fillColor = _themeManager.GetColor("SideView_SoundSource_BackgroundColor");

            // Sets visibility and the shape once up front, since the handlers only react to later
            // changes.
            UpdateHighlight();
            UpdateArea();
        }

        public override ICollection<IAreaShape> Areas => _areas;

        /// <summary>
        /// The z-order comes from the layer map's Dimension10000 value, so every area layer sharing
        /// that map draws at the same depth.
        /// </summary>
        public override int Depth => _layerInfo.Dimension10000;

        /// <summary>
        /// Detaches the same four handlers attached in the constructor, so the handle, the
        /// highlight holder and the theme manager stop calling into this layer.
        /// </summary>
        public void Dispose()
        {
            _highlightedArea.ValueChanged -= OnHighlightedAreaChanged;
            _themeManager.ThemeChanged -= OnThemeChanged;
            _themeManager.ThemeIdsChanged -= OnThemePropertiesChanged;
            _coverageArea.Stopped -= UpdateArea;
        }

        private void UpdateHighlight()
        {
            // For example, when the highlight value changes to another handle's Tag, this layer
            // becomes hidden, and it shows again once the value returns to its own Tag.
            IsVisible = _highlightedArea.Value == _coverageArea.Tag;
        }

        private void OnHighlightedAreaChanged(object eventData)
        {
            UpdateHighlight();
        }

        private void OnThemeChanged()
        {
            OnContentChanged();
        }

        private void OnThemePropertiesChanged(List<long> eventData)
        {
            // Only a change to the fill paint's id triggers a redraw. Changes to other theme ids
            // are ignored.
            if (eventData.Contains(_fillColor.Magnitude))
            {
                OnContentChanged();
            }
        }

        private void UpdateArea()
        {
            // Clearing first leaves exactly one ArcShape after each call, placed at the handle's
            // current Origin.
            _areas.Clear();
            _areas.Add(new ArcShape(_fillColor, _coverageArea.Origin));
            OnContentChanged();
        }
    }
}
