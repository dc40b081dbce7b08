/*
 * Exposes the side view color legend's open flag, reading and writing the shared GuiSettings
 * instance directly and holding no state of its own.
 */
using System.ComponentModel.Composition;

#pragma warning disable 1591

namespace Licensing
{
	[Export]
	internal class ColorLegendSettings : IEnabledState
	{
		public bool ColorLegendOpen
		{
			get
			{
				return BRASATRA.Focus.GuiSettings.Instance.SideviewColorLegendOpen;
			}

			set
			{
				BRASATRA.Focus.GuiSettings.Instance.SideviewColorLegendOpen = value;
			}
		}
	}
}
