using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
    /// <summary>
    /// Dockable window of the level view: the levels of the selected mapping points along the
    /// distance, fed by the level line mapping queue.
    /// </summary>
    internal class LevelsViewDock : DockContent, IImageSource
    {
        private readonly LevelView levelView;
        private bool hasData;

        public LevelsViewDock(s4dti.ThemeManager themeManager, IChangeNotifier changeNotifier, IJobQueue levelRecords, IPositionable projection,
            IDeviceSource units, ISensorSource levelSettings, IStatusReader sideViewSettings, IMetricsSource sideViewMetrics,
            IStateHolder playbackState, IHandleSource sideViewFitter)
        {
            levelView = new LevelView(themeManager, changeNotifier) { Dock = DockStyle.Fill };
            levelView.SetMapper(projection);
            levelView.AttachDocument(units);
            levelView.AttachSignal(levelSettings);
            levelView.AttachAutoScale(sideViewSettings);
            levelView.AttachCalibration(sideViewMetrics);
            levelView.AttachModeSource(playbackState);
            levelView.AttachReference(sideViewFitter);
            levelView.SubscribeRecords(levelRecords);
            levelRecords.Completed += OnRecordsCompleted;
            levelRecords.Cancelled += OnRecordsCancelled;

            levelView.ContextMenuStrip = ImageContextMenu.Create(this, () => ImageCallback);
            Controls.Add(levelView);
            Text = BRASATRA.Focus.Strings.OptionsLevelView;
            HideOnClose = true;
        }

        public ImageCallback ImageCallback { get; set; }

        public bool HasData()
        {
            return hasData;
        }

        public Bitmap CaptureImage()
        {
            return CaptureImageSized(levelView.Width, levelView.Height);
        }

        public Bitmap CaptureImageSized(int width, int height)
        {
            return levelView.RenderBitmap(width, height);
        }

        protected override string GetPersistString()
        {
            return "Levels";
        }

        private void OnRecordsCompleted(object sender, IStateView view)
        {
            hasData = view.Owner.Samples.Any(x => x.IsSelected);
        }

        private void OnRecordsCancelled()
        {
            hasData = false;
        }
    }
}
