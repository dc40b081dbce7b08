/*
 * A chart that plots one vertical line per sound source for the sample belonging to the selected
 * point. Each line stands at the source's arrival time in milliseconds, relative to a reference
 * source, and its height is the source's peak level. Sources are listed as rows on the right axis
 * in arrival order. Pair-tracker changes, value changes, scene item changes, TimeOfArrival
 * settings, resizes and a new SelectedPoint all end in UpdateChart. UpdateChart fills
 * arrivalTimes, peakValues, sortedSources, timeOffset and referenceSource. The two layer paint
 * handlers and GetRelativeTime/GetPeakValue then read that shared state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using S3.GUI;
using Charting;
using s4dti;

namespace Licensing
{
	/// <summary>
	/// Diagram showing the time of arrival.
	/// </summary>
	internal class TimeOfArrivalChart : ChartControl
	{
		#region fields
		/// <summary>
		/// Its Pairs supply the samples, the second item of each pair.
		/// </summary>
		private readonly IPairTracker pairTracker;
		private readonly IValueHolder3 valueHolder;

		/// <summary>
		/// Receives a Hidden notice when the left Y axis or the X axis is left-clicked.
		/// </summary>
		private readonly IChangeNotifier changeNotifier;

		/// <summary>
		/// The paints are looked up once per instance. ResetStyle and the paint handlers read their
		/// Color each time they run.
		/// </summary>
		private readonly IPaint foregroundColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
		private readonly IPaint peakColor = ThemeManager.CurrentTheme.GetColor("Charts_TimeOfArrivalPeakColor");
		private readonly IPaint referencePeakColor = ThemeManager.CurrentTheme.GetColor("Charts_TimeOfArrivalPeakColorReferenceSoundSource");

		private readonly IPaint backgroundColor = ThemeManager.CurrentTheme.GetColor("Charts_BackroundColor");
		private readonly IPaint outerBackgroundColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
		private readonly IPaint topAxisColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");

		private readonly IPaint lineColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");

		private readonly IPaint numberColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
		private readonly IPaint gridColor = ThemeManager.CurrentTheme.GetColor("Grid_Color");
		/// <summary>
		/// Stays null until the pair tracker first reports a change, and UpdateChart does nothing
		/// until then.
		/// </summary>
		private List<Sample> samples;

		/// <summary>
		/// Both dictionaries are keyed by scene sources and hold the same keys. They are replaced
		/// together, and only when at least one source of the sample belongs to the scene.
		/// </summary>
		private Dictionary<ISoundSourceItem, double> peakValues;
		private Dictionary<ISoundSourceItem, double> arrivalTimes;

		/// <summary>
		/// Subtracted from every arrival time, so the reference source sits at 0 on the X axis.
		/// </summary>
		private double timeOffset;

		/// <summary>
		/// The one source drawn with the reference peak colour.
		/// </summary>
		private ISoundSourceItem referenceSource;
		private NumberedPoint selectedPoint;
		private SoundScene scene;

		/// <summary>
		/// Sorted by arrival time. A source's 1-based position is its row on the right axis.
		/// </summary>
		private List<ISoundSourceItem> sortedSources = new List<ISoundSourceItem>();

		/// <summary>
		/// Pixels reserved above the data. UpdateChart stretches the level axis and the row axis by
		/// this amount. The constructor sets it to 0.
		/// </summary>
		private float layout;

		private ValueValidatedHandler statusHandler;

		private System.ComponentModel.IContainer components;

		private LayerForChart dataLayer;
		private LayerForChart backgroundLayer;
		#endregion

		#region constructors

		public TimeOfArrivalChart(IPairTracker pairTracker, IValueHolder3 valueHolder, IChangeNotifier changeNotifier)
		{
			StaticState.ActiveDocument = this;

			Layout = 0f;
			BeginUpdate();
			InitializeComponent();

			RightYAxis.MinLabelWidthText = "888";
			LeftYAxis.MinLabelWidthText = "888";

			MainForm.Settings2.PropertyChanged += OnSettingsPropertyChanged;

			EndUpdate();

			ThemeManager.CurrentTheme.ThemeChanged += ResetStyle;
			ResetStyle();

			Load += ResetStyle;

			this.pairTracker = pairTracker;
			this.valueHolder = valueHolder;
			this.changeNotifier = changeNotifier;

			// The handlers are attached after the fields are assigned, because
			// UpdateSoundSourcesList reads pairTracker.
			this.valueHolder.ValueChanged += Calculate;
			this.pairTracker.Changed += UpdateSoundSourcesList;
		} 
		#endregion

		#region Properties
		/// <summary>
		/// Hides the inherited Layout member.
		/// </summary>
		public new float Layout
		{
			get
			{
				return layout;
			}
			set
			{
				layout = value;
			}
		}
		#endregion

		public ValueValidatedHandler StatusHandler
		{
			get { return statusHandler; }
			set { statusHandler = value; }
		}

		#region properties
		public NumberedPoint SelectedPoint
		{
			get { return selectedPoint; }
			set
			{
				// An unchanged point causes no redraw.
				if (selectedPoint != value)
				{
					selectedPoint = value;

					//recalculate the chart..
					Calculate();
				}
			}
		}

		public SoundScene Scene
		{
			get { return scene; }
			set
			{
				//release handler from previous scene..
				if (scene != null)
				{
					// The handler moves to the new scene, so changes to sources of a scene no
					// longer shown trigger nothing.
					scene.SoundSourcesManager.ItemChanged -= Calculate;
				}

				scene = value;

				//add handler to new scene..
				if (scene != null)
				{
					scene.SoundSourcesManager.ItemChanged += Calculate;
				}
			}
		} 
		#endregion

		private void Calculate(object sender)
		{
			if (sender is ISoundSourceItem)
			{
				Calculate();
			}
		}

		private void Calculate()
		{
			//force a redraw...
			UpdateChart();
		}

		private void Calculate(object sender, ProjectChangeNotice notice)
		{
			// A flag test: the chart is redrawn only when the label-change bit is among the change
			// types.
			if ((notice.ChangeType & Option.LabelChanged) != 0)
			{
				Calculate();
			}
		}

		#region private methods

		private void ResetStyle(object sender, EventArgs e)
		{
			ResetStyle();
		}

		private void ResetStyle()
		{
			GridColor = gridColor.Color;

			ForeColor = foregroundColor.Color;
			PlotBackColor = backgroundColor.Color;
			BackColor = outerBackgroundColor.Color;
			AxisPenColor = topAxisColor.Color;

			XAxis.CaptionColor = lineColor.Color;
			LeftYAxis.CaptionColor = numberColor.Color;

			Invalidate();
		}

		private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Matches every setting whose name begins with this prefix, such as
			// TimeOfArrivalAutoScale or TimeOfArrivalLowerLimit.
			if (e.PropertyName.StartsWith("TimeOfArrival"))
			{
				UpdateChart();
			}
		}

		#region update list
		private void UpdateSoundSourcesList()
		{
			//recreate the whole list..
			samples = pairTracker.Pairs.Select(
			   pair =>
				pair.Item2).ToList();

			//..and update
			UpdateChart();
		}
		#endregion

		/// <summary>
		/// Sources with a time sort before sources without one. Example: A at 2.0 ms and B at 1.5
		/// ms sort as B, A. A NaN time compares as equal to any other time.
		/// </summary>
		private int Compare(ISoundSourceItem first, ISoundSourceItem second)
		{
			if (!arrivalTimes.ContainsKey(first) && !arrivalTimes.ContainsKey(second))
				return 0;
			if (!arrivalTimes.ContainsKey(first))
				return 1;
			if (!arrivalTimes.ContainsKey(second))
				return -1;

			if (arrivalTimes[first] < arrivalTimes[second])
				return -1;
			if (arrivalTimes[first] > arrivalTimes[second])
				return 1;

			return 0;
		}

		#region redraw
		private void UpdateChart()
		{
			//with zero height or width, everything goes unstable
			if (Height == 0 || Width == 0)
				return;

			//nothing to draw if no items in list..
			if (samples == null || samples.Count == 0)
				return;

			//nothing..
			if (Scene == null)
				return;

			//find the sample of the selected point..
			var sample = samples.FirstOrDefault(
			   candidate => 
				IsForSelectedPoint(candidate));

			//no corresponding sample found..
			if (sample == null)
			{
				return;
			}

			//now lets get the values of toa and peak level..
			Dictionary<ISoundSourceItem, double> times = new Dictionary<ISoundSourceItem, double>();
			Dictionary<ISoundSourceItem, double> peaks = new Dictionary<ISoundSourceItem, double>();
			// The loop runs over this copy of the channel values, while the times are read from
			// sample.ChannelValues itself.
			var coefficients = new Dictionary<ISoundSourceItem, double>(sample.ChannelValues);

			bool toaIsempty = true;

			double offset, maxTime, lowerlimit, upperlimit, extspace, minTime;

			List<AxisTickLabel> newticks;

			foreach (var source in coefficients.Keys)
			{
				//only for sound sources of the scene..
				if (!scene.SoundSources.Contains(source))
				{
					continue;
				}

				peaks.Add(source, SoundScene.SourceLevelFunc(sample, source));

				//time in ms
				times.Add(source, sample.ChannelValues[source] * 1000);
				toaIsempty = false;
			}

			// If no channel belongs to the scene, the previous state and axes are kept.
			if (toaIsempty)
				return;

			//recreate the dictionaries with new values
			peakValues = peaks;
			arrivalTimes = times;

			sortedSources = new List<ISoundSourceItem>(peakValues.Keys);
			sortedSources.Sort(Compare);

			lowerlimit = -1;
			upperlimit = 1;
			minTime = -1;
			maxTime = 1;

			extspace = 0; //required additional space for toa values around zero

			newticks = new List<AxisTickLabel>();

			//auto scale
			if (MainForm.Settings2.TimeOfArrivalAutoScale)
			{
				// The limits start at the opposite extremes, so the first source sets them.
				lowerlimit = double.MaxValue;
				upperlimit = double.MinValue;
				minTime = double.MaxValue;
				maxTime = double.MinValue;

				int count = 0;
				foreach (var s in sortedSources)
				{
					count++;

					lowerlimit = Math.Min(lowerlimit, peakValues[s]);
					upperlimit = Math.Max(upperlimit, peakValues[s]);

					// A NaN time gives no reference and does not affect the time range, but its
					// source still gets a row and a peak.
					if (!double.IsNaN(arrivalTimes[s]))
					{
						//sound source with earliest toa is the reference
						if (arrivalTimes[s] < minTime)
						{
							// Checked before minTime is updated. The strict comparison keeps the
							// first of several equally early sources.
							referenceSource = s;
						}

						minTime = Math.Min(minTime, arrivalTimes[s]);
						maxTime = Math.Max(maxTime, arrivalTimes[s]);
					}

					// A label longer than 25 characters is cut to 20 plus "...", so 30 characters
					// become 23.
					string label = s.Label.Length > 25 ? s.Label.Substring(0, 20) + "..." : s.Label;

					newticks.Add(new AxisTickLabel(count, label, TickPriorities.All));
				}
				// Keeps a 10% margin below the lowest peak, but the axis reaches at least 30 below
				// the highest. Example: peaks from -20 to -5 give min(-35, -21.5) = -35.
				lowerlimit = Math.Min(upperlimit - 30, lowerlimit - 0.1 * (upperlimit - lowerlimit));

				// Converts the reserved Layout pixels into level units and adds them on top. With
				// Layout 0 nothing changes.
				double extraHeight = (upperlimit - lowerlimit) / (Height - Layout);
				upperlimit += extraHeight * Layout;

				// The margin is 10% of the time span, but at least 1 ms. Example: a span of 4
				// gives 1, and a span of 50 gives 5.
				extspace = 0.1 * Math.Max(10, maxTime - minTime);

				//if none of the toa was calculated
				if (minTime > maxTime)
				{
					minTime = 0;
					maxTime = 1; //special case when none of the sound sources are valid..
				}
			}
			else //manual scale
			{
				// In this branch a NaN time is not skipped for the reference or for minTime.
				int counting = 0;
				minTime = double.MaxValue;

				foreach (var s in sortedSources)
				{
					counting++;
					//sound source with earliest toa is the reference
					if (arrivalTimes[s] < minTime)
					{
						referenceSource = s;
					}

					minTime = Math.Min(minTime, arrivalTimes[s]);

					string label = s.Label.Length > 25 ? s.Label.Substring(0, 20) + "..." : s.Label;
					newticks.Add(new AxisTickLabel(counting, label, TickPriorities.All));
				}
				lowerlimit = MainForm.Settings2.TimeOfArrivalLowerLimit;
				upperlimit = MainForm.Settings2.TimeOfArrivalUpperLimit;

				// The visible time window starts at the earliest arrival and lasts the configured
				// delay.
				maxTime = MainForm.Settings2.TimeOfArrivalUpperDelay + minTime;

				extspace = 0.1 * Math.Max(10, maxTime - minTime);
			}

			// BeginUpdate and EndUpdate bracket the axis changes below, in the same way the constructor
			// brackets InitializeComponent.
			BeginUpdate();

			//the selected sound source is the reference, if it has a toa
			if (Scene.SelectedSoundSource != null && arrivalTimes.TryGetValue(Scene.SelectedSoundSource, out offset))
			{
				timeOffset = offset;
				referenceSource = Scene.SelectedSoundSource;
			}
			else
			{
				timeOffset = minTime;
			}

			// If any value is NaN, the axes keep their previous range, but the chart is still
			// refreshed.
			if (!double.IsNaN(timeOffset) && !double.IsNaN(minTime) && !double.IsNaN(maxTime) && !double.IsNaN(lowerlimit) && !double.IsNaN(upperlimit))
			{
				XAxis.Minimum = (float)(minTime - timeOffset - extspace);
				// The right time margin is added only under auto scale. In manual mode the axis
				// ends exactly at the configured delay.
				XAxis.Maximum = (float)(maxTime - timeOffset + (MainForm.Settings2.TimeOfArrivalAutoScale ? extspace : 0));

				XAxis.Caption = string.Format(BRASATRA.Focus.Strings.LabelDelayAfterXms, timeOffset.ToString("0.0"));
				LeftYAxis.Minimum = (float)lowerlimit;
				LeftYAxis.Maximum = (float)upperlimit;
				LeftYAxis.Caption = BRASATRA.Focus.Strings.CaptionLevelDb;

				RightYAxis.Minimum = 0;
				// One unit per row, plus the reserved Layout share, but at least Height/20
				// (integer division). Example: 5 sources, Height 300 and Layout 0 give max(5, 15)
				// = 15.
				RightYAxis.Maximum = Math.Max(peakValues.Count + (float)peakValues.Count / (Height - Layout) * Layout, Height / 20);
				RightYAxis.SetDataPoints(newticks);
				RightYAxis.ShowGridLines = false;
			}

			EndUpdate();
			Refresh();
		}

		private void DrawToa(object sender, PaintContextArgs e)
		{
			try
			{
				using (Pen peak = new Pen(peakColor.Color), peakref = new Pen(referencePeakColor.Color))
				{
					// Elements[0] and [3] are the canvas x and y scale. Scaling the pens by their
					// inverse keeps the line width constant in pixels while drawing in data units.
					peak.ScaleTransform(1f / e.Canvas.Transform.Elements[0], 1f / e.Canvas.Transform.Elements[3]);
					peakref.ScaleTransform(1f / e.Canvas.Transform.Elements[0], 1f / e.Canvas.Transform.Elements[3]);

					foreach (var s in sortedSources)
					{
						Pen p = (s == referenceSource) ? peakref : peak;

						// Each line goes from level 0 up to the source's peak, at its time
						// relative to the reference.
						e.Canvas.DrawLine(p, (float)(arrivalTimes[s] - timeOffset), 0, (float)(arrivalTimes[s] - timeOffset), (float)peakValues[s]);
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region helper functions

		/// <summary>
		/// Find the toa of a soundsource with the given name, relative to the reference.
		/// </summary>
		/// <param name="sourceName">Name of the soundsource we are looking for.</param>
		/// <returns>Toa in ms.</returns>
		public double GetRelativeTime(string sourceName)
		{
			// The first source whose label matches exactly is used. This method needs an
			// UpdateChart that found sources, because arrivalTimes is null before that.
			var record = arrivalTimes.Keys.FirstOrDefault(
				source =>
					source.Label == sourceName);

			if (record == null)
			{
				string names = Validation.JoinExtensions.JoinLines<string>(arrivalTimes.Keys.Select(
					source =>
						source.Label), null);

				throw new Exception(
					"Sound source with name " + sourceName +
					" not found in 'Time Response' chart.\r\nAvailable are:\r\n" + names + "\r\n");
			}

			// Example: a time of 14.2 ms with a reference at 12.0 ms returns 2.2.
			return arrivalTimes[record] - timeOffset;
		}

		/// <summary>
		/// Find the peak value of a soundsource with the given name.
		/// </summary>
		/// <param name="sourceName">Name of the soundsource we are looking for.</param>
		/// <returns>Peak level.</returns>
		public double GetPeakValue(string sourceName)
		{
			var record = peakValues.Keys.FirstOrDefault(
				source =>
					source.Label == sourceName);

			if (record == null)
			{
				string names = Validation.JoinExtensions.JoinLines<string>(arrivalTimes.Keys.Select(
					source =>
						source.Label), null);

				throw new Exception(
					"Sound source with name " + sourceName +
					" not found in 'Time Response' chart.\r\nAvailable are:\r\n" + names + "\r\n");
			}

			// The peak is absolute, with no reference subtracted, unlike GetRelativeTime.
			return peakValues[record];
		}
		#endregion

		internal void RequestUpdate()
		{
			UpdateChart();
		}
		#endregion

		#region events
		private void Chart_MouseAction(object sender, ChartMouseEventArgs e)
		{
			try
			{
				// Only a left-button press on the left Y axis or the X axis sends the notice.
				if (e.State == ChartMouseButtonState.Down &&
					(e.MouseArgs.Button == MouseButtons.Left))
				{
					if ((e.ChartArea == ChartMouseAction.LeftYAxis) || (e.ChartArea == ChartMouseAction.XAxis))
					{
						changeNotifier.NotifyChange(ChangeKind.Hidden);
					}
				}

				switch (e.State)
				{
					case ChartMouseButtonState.Move:
						Cursor = Cursors.Default;

						//show the values at the mouse position..
						if (e.ChartArea == ChartMouseAction.PlotArea)
						{
							// The plot coordinates are shown with 3 decimals for time and 1 for
							// level.
							string message = string.Format(BRASATRA.Focus.Strings.ReadOutTimeResponse, e.Plot1.X.ToString("0.000"), e.Plot1.Y.ToString("0.0"));

							if (StatusHandler != null)
							{
								StatusHandler.Invoke(true, message);
							}
						}
						else
						{
							// Outside the plot area the status text is cleared, and the axes show
							// a hand cursor.
							if (StatusHandler != null)
							{
								//just to clean up..
								StatusHandler.Invoke(false, "");
							}

							if (e.ChartArea == ChartMouseAction.LeftYAxis || e.ChartArea == ChartMouseAction.XAxis)
							{
								this.Cursor = Cursors.Hand;
							}
						}

						break;
				}
			}
			catch
			{
			}
		}

		#region leave
		private void Diagram_Leave(object sender, EventArgs e)
		{
			// Clears the status readout once the mouse has left the chart.
			if (StatusHandler != null)
			{
				//just to clean up..
				StatusHandler.Invoke(false, "");
			}
		}
		#endregion
		#region  drawing
		private void DrawBackgroundLines(object sender, PaintContextArgs e)
		{
			try
			{
				//smoothing..
				e.Canvas.SmoothingMode = SmoothingMode.HighQuality;

				//to draw the background line..
				using (Pen p = new Pen(foregroundColor.Color))
				{
					// Same inverse scaling as in DrawToa, so the guide lines are thin regardless
					// of zoom.
					p.ScaleTransform(1f / e.Canvas.Transform.Elements[0], 1 / e.Canvas.Transform.Elements[3]);

					int row = 0;

					foreach (var s in sortedSources)
					{
						row++;
						// Draws a guide line on that row from the left edge of the time axis to the
						// source's arrival.
						e.Canvas.DrawLine(p, this.XAxis.LayoutMinimumValue, row, (float)(arrivalTimes[s] - timeOffset), row);
					}
				}
			}
			catch { }
		}

		#endregion

		private void Chart_Resize(object sender, EventArgs e)
		{
			UpdateChart();
		}
		#endregion
		#region dispose, code generation
		protected override void Dispose(bool disposing)
		{
			// Removes the handlers from the static settings and theme, which would otherwise keep
			// referencing this chart.
			MainForm.Settings2.PropertyChanged -= OnSettingsPropertyChanged;
			ThemeManager.CurrentTheme.ThemeChanged -= ResetStyle;

			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeOfArrivalChart));
			dataLayer = new LayerForChart(components);
			backgroundLayer = new LayerForChart(components);
			SuspendLayout();
			// 
			// dataLayer
			// 
			dataLayer.LayerType = LayerType.Plot1;
			dataLayer.LayerPaint += DrawToa;
			// 
			// backgroundLayer
			// 
			backgroundLayer.LayerType = LayerType.Plot2;
			backgroundLayer.LayerPaint += DrawBackgroundLines;
			// 
			// TimeOfArrivalChart
			// 
			resources.ApplyResources(this, "$this");
			PlotBackColor = System.Drawing.Color.White;
			ShowRightYAxis = true;
			// Layer
			GridLayer = dataLayer;
			Layers.Add(dataLayer);
			Layers.Add(backgroundLayer);
			Name = "TimeOfArrival";
			ShowGrid = true;
			MouseLeave += Diagram_Leave;
			MouseAction += Chart_MouseAction;
			Resize += Chart_Resize;
			ResumeLayout(false);

		}

		/// <summary>
		/// Matches a sample whose tag is an executable node tagged with the currently selected
		/// point.
		/// </summary>
		private bool IsForSelectedPoint(Sample sample)
		{
			return (sample.Tag as IExecutableNode).Tag as NumberedPoint == SelectedPoint;
		}
		#endregion
	}
}
