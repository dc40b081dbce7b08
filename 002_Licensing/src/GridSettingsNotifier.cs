/*
 * Exposes the grid and snap settings from MainForm.Settings2 through ISensorReader. The
 * constructor subscribes to the settings' PropertyChanged and turns changes to specific properties
 * into typed change events. Each property is read live on every access rather than cached. Dispose
 * must be called to unsubscribe, because the shared settings object otherwise keeps this instance
 * alive and keeps calling it.
 */
using System;
using System.ComponentModel.Composition;

namespace Licensing
{
	[Export]
	class GridSettingsNotifier : ISensorReader, IDisposable
	{
		public GridSettingsNotifier()
		{
			MainForm.Settings2.PropertyChanged += this.OnSettingsPropertyChanged;
		}


		// --- ISensorReader

		public SensorState GridType
		{
			get
			{
				// The stored setting is read as ChannelMode. Left2 maps to Linear, Right2 to
				// Logarithmic and Center to Polar, and any other value throws.
				switch ((ChannelMode)MainForm.Settings2.ShowGridSide)
				{
					case ChannelMode.Left2: return SensorState.Linear;
					case ChannelMode.Right2: return SensorState.Logarithmic;
					case ChannelMode.Center: return SensorState.Polar;
					default: throw new Exception("Unknown grid type.");
				}
			}
		}

		public double GridDistance
		{
			get { return MainForm.Settings2.Grid_Manual_DistanceMeter; }
		}

		public double GridSpacing
		{
			get { return MainForm.Settings2.Grid_Manual_DistanceMeter; }
		}

		public SensorMode GridAutoSize
		{
			get
			{
				if (MainForm.Settings2.SideView_Grid_AutoSize)
					return SensorMode.Fit;

				return SensorMode.Fixed;
			}
		}

		public int SnapDistance
		{
			get
			{
				// Sensitivity level 0, 1 or 2 picks the small, medium or large snap distance. Any
				// other value throws.
				switch (MainForm.Settings2.Snap_Sensitivity)
				{
					case 0: return MainForm.Settings2.Snap_Distance_SmallSensitivity;
					case 1: return MainForm.Settings2.Snap_Distance_MediumSensitivity;
					case 2: return MainForm.Settings2.Snap_Distance_LargeSensitivity;
					default: throw new Exception("Unknown snap-sensitivity");
				}
			}
		}

		/// <summary>
		/// Each event stores its handlers in a private delegate field so that
		/// OnSettingsPropertyChanged can pass that field to the raiser.
		/// </summary>
		public event Action GridSideChanged { add { gridSideChanged += value; } remove { gridSideChanged -= value; } }
		private Action gridSideChanged;

		public event Action GridDistanceChanged { add { gridDistanceChanged += value; } remove { gridDistanceChanged -= value; } }
		private Action gridDistanceChanged;

		public event Action GridSpacingChanged { add { gridSpacingChanged += value; } remove { gridSpacingChanged -= value; } }
		private Action gridSpacingChanged;

		public event Action GridAutoSizeChanged { add { gridAutoSizeChanged += value; } remove { gridAutoSizeChanged -= value; } }
		private Action gridAutoSizeChanged;



		// --- GridSettingsNotifier

		private void OnSettingsPropertyChanged ( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			// Property names not listed here are ignored. SnapDistance has no event, so changes to
			// snap settings are not announced.
			switch ( e.PropertyName )
			{
				case "Grid_Manual_DistanceMeter":
					// GridDistance and GridSpacing both read this setting, so both events fire for
					// a single change.
					EventRunner.EventRaiser.Raise( gridDistanceChanged );
					EventRunner.EventRaiser.Raise( gridSpacingChanged );
					break;

				case "ShowGridSide":
					EventRunner.EventRaiser.Raise( gridSideChanged );
					break;

				case "SideView_Grid_AutoSize":
					EventRunner.EventRaiser.Raise( gridAutoSizeChanged );
					break;
			}
		}


		// --- IDisposable

		public void Dispose ()
		{
			MainForm.Settings2.PropertyChanged -= this.OnSettingsPropertyChanged;
		}
	}
}
