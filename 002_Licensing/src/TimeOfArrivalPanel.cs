/*
 * Dockable panel that hosts a TimeOfArrivalChart for a SoundScene, plus an overlay view from
 * ReceiverOverlayPresenter. A message label replaces the chart when there is nothing to plot.
 * Scene selection and zone events rerun UpdateVisibility, and receiver selection changes move the
 * chart's selected point. Chart status is forwarded through StatusCallback, and the context menu
 * exports or copies a rendered bitmap of the chart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using weif = WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
	class TimeOfArrivalPanel :
		weif.DockContent, IImageSource
	{
		public ImageCallback imageExportCallback;

		private readonly SoundScene scene;

		private readonly IPairTracker pairTracker;
		private readonly SelectionTracker selectionTracker;
		private readonly ReceiverOverlayPresenter overlayPresenter;
		private s4fgi.OverlayView overlayView;
		private readonly IValueHolder3 valueHolder;
		private readonly IChangeNotifier changeNotifier;
		private ValueValidatedHandler statusCallback;
		private System.ComponentModel.IContainer components = null;
		private TimeOfArrivalChart chart;
		private System.Windows.Forms.ContextMenuStrip contextMenu;
		private System.Windows.Forms.ToolStripMenuItem exportPictureMenuItem;
		private System.Windows.Forms.ToolStripMenuItem copyPictureMenuItem;
		private Label messageLabel;

		public TimeOfArrivalPanel(SoundScene scene, IPairTracker pairTracker, IValueHolder3 valueHolder, IChangeNotifier changeNotifier)
		{
			// These three must be assigned before InitializeComponent because it passes them to
			// the TimeOfArrivalChart constructor. Assigning them afterwards would give the chart
			// nulls.
			this.pairTracker = pairTracker;
			this.valueHolder = valueHolder;
			this.changeNotifier = changeNotifier;
            this.InitializeComponent();
			this.copyPictureMenuItem.Text = BRASATRA.Focus.Strings.CommonLabelCopyPictureToClipboard;
            this.exportPictureMenuItem.Text = BRASATRA.Focus.Strings.CommonLabelExportPicture;

			this.chart.StatusHandler = new ValueValidatedHandler(this.RaiseStatus);

			this.scene = scene;
			this.scene.SelectionChanged += this.OnSceneSelectionChanged;
			this.scene.ZoneChanged += this.OnSceneZoneChanged;

			this.chart.Scene = this.scene;
			this.chart.Refresh();

			this.chart.Layout = 25;
			// Must follow the Scene assignment, because the designer leaves chart.Scene null and
			// UpdateVisibility dereferences it.
			UpdateVisibility();

			this.selectionTracker = new SelectionTracker(this.scene, true);
			this.selectionTracker.Changed += this.OnSelectedReceiverChanged;

			this.overlayPresenter = new ReceiverOverlayPresenter(this.scene, this.selectionTracker, LoadState.Loaded);
			this.overlayPresenter.Invalidated += this.OnOverlayInvalidated;

            this.SetOverlay(this.overlayPresenter.GetView() as s4fgi.OverlayView);
		}

		public ValueValidatedHandler StatusCallback
		{
			get
			{
				return statusCallback;
			}
			set
			{
				statusCallback = value;
			}
		}

		public void UpdateVisibility()
		{
			// The checks run in order and the first failure chooses the message: no sound sources,
			// then none active according to HasSoundSources, then no receivers.
			if (chart.Scene.SoundSourceItems.Count == 0)
			{
			    messageLabel.Text = BRASATRA.Focus.Strings.LabelNoSoundSources;
				messageLabel.Visible = true;
				chart.Visible = false;
				return;
			}

			if (this.scene.HasSoundSources() == false)
			{
			    messageLabel.Text = BRASATRA.Focus.Strings.LabelNoActiveSoundSources;
				messageLabel.Visible = true;
				chart.Visible = false;
				return;
			}

			if (chart.Scene.Receivers.Count == 0)
			{
			    messageLabel.Text = BRASATRA.Focus.Strings.LabelNoReceivers;
				messageLabel.Visible = true;
				chart.Visible = false;
				return;
			}

			messageLabel.Visible = false;
			chart.Visible = true;
		}

		public bool HasData()
		{
			return chart.Scene.SoundSourceItems.Count != 0
			       && this.scene.HasSoundSources()
			       && chart.Scene.Receivers.Count != 0;
		}

		public Bitmap CaptureImage()
		{
			return CaptureImageSized(chart.Width, chart.Height);
		}

		public Bitmap CaptureImageSized(int width, int height)
		{
			return chart.RenderBitmap(width, height);
		}

		public void ResetChart()
		{
			chart.RequestUpdate();
		}

		protected override string GetPersistString()
		{
			return "TimeOfArrival";
		}

		/// <summary>
		/// Rebuilds the control list so the overlay is added first. In WinForms the earliest-added
		/// control is frontmost in the z-order, so the overlay draws above the chart.
		/// </summary>
		private void SetOverlay(s4fgi.OverlayView view)
		{
			this.overlayView = view;

			this.PositionOverlay();

			SuspendLayout();

			Controls.Clear();
			Controls.Add(overlayView as System.Windows.Forms.UserControl);
			Controls.Add(chart);
			Controls.Add(messageLabel);

			ResumeLayout();
		}

		private void OnOverlayInvalidated()
		{
			Refresh();
		}

		private void OnSelectedReceiverChanged()
		{
			// With no receivers nothing changes. Otherwise the first receiver is the fallback, and
			// if several match CurrentId the last one wins.
			if (scene.Receivers.Count <= 0)
				return;

			var targetPosition = scene.Receivers[0];
			foreach (var pdPosition in scene.Receivers)
			{
				if (pdPosition.Store.Value == selectionTracker.CurrentId)
				    targetPosition = pdPosition;
			}
			this.chart.SelectedPoint = targetPosition;
		}

		private void PositionOverlay()
		{
			if (this.overlayView != null)
			{
				// Places the overlay with x at 48 less than the panel width and y at 15. OnResized
				// reruns this so the overlay follows the right edge.
				this.overlayView.Position = new Tuple<int, int>(Width - 48, 15);
			}
		}

		private void OnResized(object sender, EventArgs e)

		{
			PositionOverlay();
		}

		private void OnSceneSelectionChanged(object sender, TargetState state)

		{
			UpdateVisibility();
		}

		private void OnSceneZoneChanged(object sender, ChangeStatus status)
		{
			UpdateVisibility();
		}

		private void OnExportPictureClick(object sender, EventArgs e)
		{
			// Nothing happens when no export callback has been set.
			if (this.imageExportCallback != null)
			{
				this.imageExportCallback.Invoke(CaptureImage());
			}
		}

		private void OnCopyPictureClick(object sender, EventArgs e)
		{
			// Unlike export, the copied bitmap gets MainForm.DrawWatermark applied before it
			// reaches the clipboard.
			var image = CaptureImage();
			MainForm.DrawWatermark(image);
			System.Windows.Forms.Clipboard.SetImage(image);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources =
				new System.ComponentModel.ComponentResourceManager(typeof(TimeOfArrivalPanel));
			Charting.Axis axisX = new Charting.Axis();
			Charting.Axis axisY = new Charting.Axis();
			Charting.Axis axisSecondary = new Charting.Axis();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.exportPictureMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyPictureMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.messageLabel = new System.Windows.Forms.Label();
			this.chart = new TimeOfArrivalChart(this.pairTracker, this.valueHolder, this.changeNotifier);
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();

			this.contextMenu.Items.AddRange(
				new System.Windows.Forms.ToolStripItem[] {this.exportPictureMenuItem, this.copyPictureMenuItem});
			this.contextMenu.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenu, "contextMenuStrip1");

			this.exportPictureMenuItem.Name = "exportPictureToolStripMenuItem";
			resources.ApplyResources(this.exportPictureMenuItem, "exportPictureToolStripMenuItem");
			this.exportPictureMenuItem.Click += this.OnExportPictureClick;

			this.copyPictureMenuItem.Name = "copyPictureToClipboardToolStripMenuItem";
			resources.ApplyResources(this.copyPictureMenuItem, "copyPictureToClipboardToolStripMenuItem");
			this.copyPictureMenuItem.Click += this.OnCopyPictureClick;

			resources.ApplyResources(this.messageLabel, "labelMessage");
			this.messageLabel.Name = "labelMessage";

            this.chart.AxisPenColor = Color.FromArgb(0, 0, 0);
            this.chart.AxisTextColor = Color.FromArgb(0, 0, 0);
            axisX.CaptionColor = Color.FromArgb(0,0,0);
			axisX.ShowGridLines = true;
            this.chart.XAxis=axisX;
            
            axisY.CaptionColor = Color.FromArgb(0, 0, 0);
            axisY.ShowGridLines = true;
            axisY.MinLabelWidthText = "888";
            this.chart.LeftYAxis =axisY;
            axisSecondary.CaptionColor = Color.Black;
            axisSecondary.ShowGridLines = true;
            axisSecondary.MinLabelWidthText = "888";
            this.chart.RightYAxis =axisSecondary;

			this.chart.PlotBackColor =
				Color.FromArgb(255, 255, 255);
			this.chart.ContextMenuStrip =
				this.contextMenu;
            resources.ApplyResources(this.chart, "timeOfArrival1");
            this.chart.ShowGrid =
				true;
			this.chart.ForeColor =
                    Color.FromArgb(0, 0, 0);
            this.chart.GridColor =
                    Color.FromArgb(192, 192, 192);
            this.chart.Name =
				"timeOfArrival1";
			this.chart.Scene = null;
			this.chart.SelectedPoint = null;
            this.chart.ShowRightYAxis =
				true;

			// DockContentTimeOfArrival
			//
            resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chart);
			this.Controls.Add(this.messageLabel);
			this.DoubleBuffered = true;
			this.HideOnClose = true;
			this.Name = "DockContentTimeOfArrival";
			this.Resize += this.OnResized;
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void RaiseStatus(bool isValid,
			string message)
		{
			// Chart status is dropped while no callback is assigned.
			if (this.StatusCallback != null)
			{
				this.StatusCallback.Invoke(isValid, message);
			}
		}
	}
}
