/*
 * Owns a single OriginAxesVisual labelled "D" and "Z" and exposes it as its only child. Visibility
 * depends on two sources, the selected-object state and the origin-indicator setting, and
 * UpdateVisibility re-evaluates it on each of their change events. Both theme events pass the
 * current Origin_Color to the visual's Rebuild, which redraws only when the new paint's Magnitude
 * differs.
 */
using System.Runtime.ExceptionServices;

namespace Licensing
{
	using System.ComponentModel.Composition;
	using System.Collections.Generic;

	/// <summary>
	/// Responsible for <see cref="OriginAxesVisual"/>.
	/// </summary>
	class OriginAxesController : s4dtd.VisualBase
	{
		private readonly OriginAxesVisual originVisual;
		private readonly IStateHolder selectedObjectType;
		private readonly List<s4dtg.IChartElement> visuals = new List<s4dtg.IChartElement>();
		private readonly IStatusReader sideViewSettings;
		private readonly s4dti.ThemeManager themeManager;

		/// <summary>
		/// Composes.
		/// </summary>
		/// <param name="layerInfo"><see cref="IIntMap"/></param>
		/// <param name="selectedObjectType"><see cref="IStateHolder"/></param>
		/// <param name="sideViewSettings"><see cref="IStatusReader"/></param>
		public OriginAxesController(
			s4dti.ThemeManager themeManager,
			IIntMap layerInfo,
			IStateHolder selectedObjectType,
			IStatusReader sideViewSettings)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed((object)themeManager, "themeManager");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)layerInfo, "layerInfo");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)selectedObjectType, "selectedObjectType");
			Validation.ArgumentGuard.ThrowIfNullNamed((object)sideViewSettings, "sideViewSettings");
			this.themeManager = themeManager;
			// Two overloads of OnThemeChanged match the parameterless ThemeChanged event and the
			// list-carrying ThemeIdsChanged event.
			this.themeManager.ThemeChanged += this.OnThemeChanged;
			this.themeManager.ThemeIdsChanged += this.OnThemeChanged;
			this.selectedObjectType = selectedObjectType;
			this.selectedObjectType.StateChanged += this.UpdateVisibility;
			this.sideViewSettings = sideViewSettings;
			this.sideViewSettings.OriginIndicatorChanged += this.UpdateVisibility;

			// The visual is built with the theme color current at construction and the layer taken
			// from Dimension5000.
			this.originVisual = new OriginAxesVisual(
				this.themeManager.GetColor("Origin_Color"),
				layerInfo.Dimension5000,
				"D",
				"Z");
			// Visibility is applied once from the current state here, because the handlers above
			// react only to later changes.
			this.UpdateVisibility();
			this.visuals.Add( this.originVisual);
		}

		public override ICollection<s4dtg.IChartElement> Children => this.visuals;

		private void OnThemeChanged() => this.originVisual.Rebuild( this.themeManager.GetColor("Origin_Color"));
		/// <summary>
		/// The list of ids is ignored and the color is simply read again.
		/// </summary>
		private void OnThemeChanged(List<long> _) => this.originVisual.Rebuild( this.themeManager.GetColor("Origin_Color"));

		private void UpdateVisibility()
		{
			// Shown while a sound source is selected (its registry's Starting) and the setting is on;
			// either one turning false hides the marker.
			if (this.selectedObjectType.State == PlaybackState2.Starting && this.sideViewSettings.ShowOriginIndicator)
			{
				this.originVisual.Show();
				return;
			}
			this.originVisual.Hide();
		}
	}
}
