/*
 * Holds the current cursor view mode, starting at Default, and raises ViewModeChanged on every
 * assignment, even when the value does not change.
 */
#pragma warning disable 1591

namespace Licensing
{
	using System.ComponentModel.Composition;
	[Export]
	internal class ViewModeSettings : IProfileHolder
	{
		private    s4dtg.CursorType viewMode;

		public ViewModeSettings()
		{
			// Assigning through the property raises the event during construction, before any
			// handler can be attached.
			ViewMode = s4dtg.CursorType.Default;
		}

		public s4dtg.CursorType ViewMode
		{
			get
			{
				return viewMode;
			}

			set
			{
				viewMode = value;
				EventRunner.EventRaiser.Raise(ViewModeChanged);
			}
		}

		public event System.Action ViewModeChanged;
	}
}
