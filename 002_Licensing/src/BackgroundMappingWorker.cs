/*
 * Computes level statistics for mapping samples on a BackgroundWorker thread and reports them back
 * on the UI thread. Enqueue starts a run, or, while one is busy, stores the request and cancels
 * the run; the completion handler then starts the stored request, so only the latest waiting
 * request is computed. Each run gets every sample's level from the static SharedSettings delegate
 * and makes two passes. The first pass builds sums, minimum and maximum, and the second fills
 * histogram bins. Both passes cover all samples (Current) and those whose Tag is among the
 * request's Shapes (Previous). A run that fails or gets a null request is marked cancelled and
 * raises no Completed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Licensing
{
    internal class BackgroundMappingWorker : IJobQueue
    {
        private readonly BackgroundWorker worker;

        /// <summary>
        /// Latest request that arrived while busy; a newer call overwrites it. Example: three
        /// Enqueue calls during one run leave only the third to start next.
        /// </summary>
        private LayoutParams pendingRequest;

        private static ValueFunc sharedSettings;

        public BackgroundMappingWorker()
        {
            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += OnDoWork;
            worker.RunWorkerCompleted += OnWorkerCompleted;
        }

        /// <summary>
        /// Static, so every instance shares one per-sample level function; until it is set, Enqueue
        /// on an idle worker drops the request.
        /// </summary>
        public static ValueFunc SharedSettings
        {
            private get
            {
                return sharedSettings;
            }
            set
            {
                sharedSettings = value;
            }
        }

        public event ChangeHandler Completed;

        public event Action Cancelled;

        public void Enqueue(LayoutParams request)
        {
            // Null Samples are replaced by an empty list, so the run can iterate them.
            if (request.Samples == null)
            {
                request = new LayoutParams(new List<Sample>(), request.Flags, request.Anchor, request.Shapes);
            }
            // While busy, the request waits in pendingRequest, and OnWorkerCompleted starts it
            // once the cancelled run ends.
            if (worker.IsBusy)
            {
                pendingRequest = request;
                worker.CancelAsync();
            }
            else if (SharedSettings != null)
            {
                pendingRequest = null;
                worker.RunWorkerAsync(request);
            }
        }

        /// <summary>
        /// Drops any pending request and cancels the current run, then raises Cancelled whether or
        /// not a run was active.
        /// </summary>
        public void Process()
        {
            if (worker.IsBusy)
            {
                pendingRequest = null;
                worker.CancelAsync();
            }
            EventRunner.EventRaiser.Raise(Cancelled);
        }

        /// <summary>
        /// Returns null for a null request or when any exception escapes the statistics; OnDoWork
        /// turns that into a cancelled result.
        /// </summary>
        private static IStateView ComputeLevels(LayoutParams request, BackgroundWorker backgroundWorker)
        {
            if (request == null)
            {
                return null;
            }
            MappingLevelsData levels = new MappingLevelsData(request);
            levels.Mode = request.Flags;
            try
            {
                ComputeStatistics(levels, request, backgroundWorker);
            }
            catch
            {
                return null;
            }
            return levels;
        }

        /// <summary>
        /// The histogram pass needs the range and bins set up after the first pass. Zone statistics
        /// are dropped when the zone holds every counted sample. Either pass returns early once
        /// cancellation is pending, leaving the later statistics unset.
        /// </summary>
        private static void ComputeStatistics(IStateView levels, LayoutParams request, BackgroundWorker backgroundWorker)
        {
            ResetStatistics(levels);
            int count = 0;
            int zoneCount = 0;
            double min = double.MaxValue;
            double max = double.MinValue;
            double zoneMin = double.MaxValue;
            double zoneMax = double.MinValue;
            double sum = 0.0;
            double sumSquares = 0.0;
            double zoneSum = 0.0;
            double zoneSumSquares = 0.0;
            foreach (Sample sample in request.Samples)
            {
                // The short-circuit skips samples whose Resolution shares no bit with
                // request.Flags, so their level is neither computed nor stored.
                if (((int)sample.Resolution & (int)request.Flags) > 0 && AccumulateSample(request, backgroundWorker, sample, ref sum, ref sumSquares, ref count, ref min, ref max, ref zoneSum, ref zoneSumSquares, ref zoneCount, ref zoneMin, ref zoneMax))
                {
                    return;
                }
            }
            FinishCurrentRange(levels, count, sum, min, max);
            // Zone statistics equal to the whole set add nothing, and zeroing zoneCount makes
            // Previous null later. Example: 40 counted samples, all inside Shapes, give zoneCount
            // 40, which becomes 0.
            if (zoneCount == count)
            {
                zoneCount = 0;
            }
            FinishPreviousRange(levels, zoneCount, zoneSum, zoneMin, zoneMax);
            foreach (Sample sample in request.Samples)
            {
                if (CountSample(levels, request, backgroundWorker, sample, zoneCount))
                {
                    return;
                }
            }
            FinishCurrentDeviation(levels, count, sumSquares);
            FinishPreviousDeviation(levels, zoneCount, zoneSumSquares);
        }

        private static bool AccumulateSample(LayoutParams request, BackgroundWorker backgroundWorker, Sample sample, ref double sum, ref double sumSquares, ref int count, ref double min, ref double max, ref double zoneSum, ref double zoneSumSquares, ref int zoneCount, ref double zoneMin, ref double zoneMax)
        {
            // A NaN level keeps the sample out of sums and bins; the level is stored on the sample
            // for the histogram pass to read.
            double level = SharedSettings(sample);
            AddToSums(sample, request, level, ref sum, ref sumSquares, ref count, ref min, ref max, ref zoneSum, ref zoneSumSquares, ref zoneCount, ref zoneMin, ref zoneMax);
            sample.Level = level;
            return backgroundWorker != null && backgroundWorker.CancellationPending;
        }

        private static bool CountSample(IStateView levels, LayoutParams request, BackgroundWorker backgroundWorker, Sample sample, int zoneCount)
        {
            AddToHistogram(levels, request, sample, zoneCount);
            return backgroundWorker != null && backgroundWorker.CancellationPending;
        }

        /// <summary>
        /// Needed because the range methods set Offset only when their count is positive.
        /// </summary>
        private static void ResetStatistics(IStateView levels)
        {
            levels.Current.Offset = 0f;
            levels.Current.Attenuation = 0f;
            levels.Previous.Offset = 0f;
            levels.Previous.Attenuation = 0f;
        }

        private static void AddToSums(Sample sample, LayoutParams request, double level, ref double sum, ref double sumSquares, ref int count, ref double min, ref double max, ref double zoneSum, ref double zoneSumSquares, ref int zoneCount, ref double zoneMin, ref double zoneMax)
        {
            if (!double.IsNaN(level))
            {
                // The overall sums add float-rounded values, while the zone sums below stay in
                // double.
                sum = sum + (float)level;
                sumSquares = sumSquares + (float)(level * level);
                count++;
                min = Math.Min(min, level);
                max = Math.Max(max, level);
                // A sample counts for the zone when its Tag is one of request.Shapes; with Shapes
                // null, no zone sums are kept.
                if (request.Shapes != null && request.Shapes.Contains(sample.Tag as IShapeModel))
                {
                    zoneSum = zoneSum + level;
                    zoneSumSquares = zoneSumSquares + level * level;
                    zoneCount++;
                    zoneMin = Math.Min(zoneMin, level);
                    zoneMax = Math.Max(zoneMax, level);
                }
            }
        }

        private static void FinishCurrentRange(IStateView levels, int count, double sum, double min, double max)
        {
            if (count > 0)
            {
                // Offset is the mean level, StartTime and StopTime the minimum and maximum, and
                // BinCount the number of counted samples.
                levels.Current.Offset = (float)(sum / (double)count);
            }
            levels.Current.StartTime = (float)min;
            levels.Current.StopTime = (float)max;
            levels.Current.InitializeBins();
            levels.Current.BinCount = count;
        }

        private static void FinishPreviousRange(IStateView levels, int count, double sum, double min, double max)
        {
            if (count > 0)
            {
                levels.Previous.Offset = (float)(sum / (double)count);
                levels.Previous.StartTime = (float)min;
                levels.Previous.StopTime = (float)max;
                levels.Previous.InitializeBins();
                levels.Previous.BinCount = count;
            }
        }

        private static void AddToHistogram(IStateView levels, LayoutParams request, Sample sample, int zoneCount)
        {
            if (((int)sample.Resolution & (int)request.Flags) <= 0 || double.IsNaN(sample.Level))
            {
                return;
            }
            // Bin index is the level divided by Current.Delay and rounded. Example: level 72.4
            // with Delay 0.5 gives 144.8, which rounds to bin 145.
            int bin = (int)Math.Round(sample.Level / levels.Current.Delay);
            levels.Current.Bins[bin]++;
            // Zone bins reuse the Current bin index and are filled only when zone statistics were
            // kept.
            if (zoneCount > 0 && request.Shapes.Contains(sample.Tag as IShapeModel))
            {
                levels.Previous.Bins[bin]++;
            }
        }

        /// <summary>
        /// Attenuation becomes sqrt(mean of squares minus mean squared), with BinCount as the
        /// divisor. Example: levels 80 and 90 give sqrt(7250 − 7225) = 5. Normalize receives 1% of
        /// the count, e.g. 2 for 200 samples.
        /// </summary>
        private static void FinishCurrentDeviation(IStateView levels, int count, double sumSquares)
        {
            levels.Current.Normalize(0.01f * (float)count);
            levels.Current.Attenuation = (float)Math.Sqrt(sumSquares / (double)levels.Current.BinCount - (double)(levels.Current.Offset * levels.Current.Offset));
        }

        /// <summary>
        /// Without zone statistics, Previous is set to null, so a consumer sees only Current.
        /// </summary>
        private static void FinishPreviousDeviation(IStateView levels, int count, double sumSquares)
        {
            if (count > 0)
            {
                levels.Previous.Normalize(0.01f * (float)count);
                levels.Previous.Attenuation = (float)Math.Sqrt(sumSquares / (double)levels.Previous.BinCount - (double)(levels.Previous.Offset * levels.Previous.Offset));
            }
            else
            {
                levels.Previous = null;
            }
        }

        /// <summary>
        /// Re-invokes itself on the UI thread; if FormHost.HostForm is null the result is dropped
        /// and any pending request is lost.
        /// </summary>
        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (FormHost.HostForm != null)
            {
                if (FormHost.HostForm.InvokeRequired)
                {
                    FormHost.HostForm.Invoke(new RunWorkerCompletedEventHandler(OnWorkerCompleted), new object[2] { sender, e });
                    return;
                }
            }
            else
            {
                return;
            }
            // A pending request takes precedence: the finished run's result is not raised, and the
            // stored request is started instead.
            if (pendingRequest != null)
            {
                Enqueue(pendingRequest);
            }
            else if (!e.Cancelled)
            {
                // The result is cast to MappingLevelsData; a result of any other type arrives as
                // null.
                Completed?.Invoke(this, e.Result as MappingLevelsData);
            }
        }

        /// <summary>
        /// Runs on the worker thread; a null result sets Cancel, so OnWorkerCompleted raises no
        /// Completed for it.
        /// </summary>
        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            IStateView levels = ComputeLevels(e.Argument as LayoutParams, worker);
            if (levels == null)
            {
                e.Cancel = true;
            }
            e.Result = levels;
        }
    }
}
