using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Licensing
{
    /// <summary>
    /// Runs level statistics on a BackgroundWorker and keeps only the newest request, so rapid
    /// changes collapse into one recalculation.
    /// </summary>
    internal class BackgroundMappingWorker : IJobQueue
    {
        private readonly BackgroundWorker worker;

        private LayoutParams pendingRequest;

        private static ValueFunc sharedSettings;

        public BackgroundMappingWorker()
        {
            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += OnDoWork;
            worker.RunWorkerCompleted += OnWorkerCompleted;
        }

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

        /// <summary>
        /// While a job runs, the request is stored and the current job cancelled; OnWorkerCompleted
        /// then starts it. Nothing starts while SharedSettings is null.
        /// </summary>
        public void Enqueue(LayoutParams request)
        {
            if (request.Anchor == null)
            {
                request = new LayoutParams(new List<Sample>(), request.Anchor, request.Anchor, request.Anchor);
            }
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
        /// Cancels and drops any pending request, then raises Cancelled even if no job was running.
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
        /// Returns null on a null request or any exception; OnDoWork treats null as cancelled, so
        /// Completed is not raised.
        /// </summary>
        private static IStateView ComputeLevels(LayoutParams request, BackgroundWorker backgroundWorker)
        {
            if (request == null)
            {
                return null;
            }
            MappingLevelsData levels = new MappingLevelsData(request);
            levels.Mode = request.Anchor;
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
        /// Two passes: the first collects sums and min/max, the second fills histogram bins.
        /// Cancellation returns without finishing either, leaving the statistics incomplete.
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
            foreach (Sample sample in request.Anchor)
            {
                if (((int)sample.Coefficients & (int)request.Anchor) > 0 && AccumulateSample(request, backgroundWorker, sample, ref sum, ref sumSquares, ref count, ref min, ref max, ref zoneSum, ref zoneSumSquares, ref zoneCount, ref zoneMin, ref zoneMax))
                {
                    return;
                }
            }
            FinishCurrentRange(levels, count, sum, min, max);
            // If every counted sample is also in the zone subset, the subset equals the full set,
            // so zone statistics are dropped (Previous becomes null).
            if (zoneCount == count)
            {
                zoneCount = 0;
            }
            FinishPreviousRange(levels, zoneCount, zoneSum, min, max);
            foreach (Sample sample in request.Anchor)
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
            double level = SharedSettings(sample);
            AddToSums(sample, request, level, ref sum, ref sumSquares, ref count, ref min, ref max, ref zoneSum, ref zoneSumSquares, ref zoneCount, ref zoneMin, ref zoneMax);
            // The computed level replaces the sample's value here; the histogram pass reads it
            // back.
            sample.Coefficients = level;
            return backgroundWorker != null && backgroundWorker.CancellationPending;
        }

        private static bool CountSample(IStateView levels, LayoutParams request, BackgroundWorker backgroundWorker, Sample sample, int zoneCount)
        {
            AddToHistogram(levels, request, sample, zoneCount);
            return backgroundWorker != null && backgroundWorker.CancellationPending;
        }

        private static void ResetStatistics(IStateView levels)
        {
            levels.Current.oaex = 0f;
            levels.Current.oafa = 0f;
            levels.Previous.oaex = 0f;
            levels.Previous.oafa = 0f;
        }

        private static void AddToSums(Sample sample, LayoutParams request, double level, ref double sum, ref double sumSquares, ref int count, ref double min, ref double max, ref double zoneSum, ref double zoneSumSquares, ref int zoneCount, ref double zoneMin, ref double zoneMax)
        {
            if (!double.IsNaN(level))
            {
                // The overall sums are built from float-rounded values while the zone sums stay in
                // double, so the two can differ in their last digits.
                sum = sum + (float)level;
                sumSquares = sumSquares + (float)(level * level);
                count++;
                min = Math.Min(min, level);
                max = Math.Max(max, level);
                if (request.Anchor != null && request.Anchor.Contains(sample.Coefficients as IShapeModel))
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
                levels.Current.oaex = (float)(sum / (double)count);
            }
            levels.Current.oaev = (float)min;
            levels.Current.oaew = (float)max;
            levels.Current.ssjs();
            // The count is written after the earlier call, which may read the max value set just
            // above.
            levels.Current.oaew = count;
        }

        private static void FinishPreviousRange(IStateView levels, int count, double sum, double min, double max)
        {
            if (count > 0)
            {
                levels.Previous.oaex = (float)(sum / (double)count);
                levels.Previous.oaev = (float)min;
                levels.Previous.oaew = (float)max;
                levels.Previous.ssjs();
                levels.Previous.oaew = count;
            }
        }

        private static void AddToHistogram(IStateView levels, LayoutParams request, Sample sample, int zoneCount)
        {
            if (((int)sample.Coefficients & (int)request.Anchor) <= 0 || double.IsNaN(sample.Coefficients))
            {
                return;
            }
            int bin = (int)Math.Round(sample.Coefficients / levels.Current.oaeu);
            levels.Current.oaeu[bin]++;
            if (zoneCount > 0 && request.Anchor.Contains(sample.Coefficients as IShapeModel))
            {
                levels.Previous.oaeu[bin]++;
            }
        }

        private static void FinishCurrentDeviation(IStateView levels, int count, double sumSquares)
        {
            levels.Current.ssjs(0.01f * (float)count);
            // Standard deviation as sqrt(E[x²] − mean²); for levels 80 and 90 that is sqrt(7250 −
            // 7225) = 5.
            levels.Current.oafa = (float)Math.Sqrt(sumSquares / (double)levels.Current.oaew - (double)(levels.Current.oaex * levels.Current.oaex));
        }

        private static void FinishPreviousDeviation(IStateView levels, int count, double sumSquares)
        {
            if (count > 0)
            {
                levels.Previous.ssjs(0.01f * (float)count);
                levels.Previous.oafa = (float)Math.Sqrt(sumSquares / (double)levels.Previous.oaew - (double)(levels.Previous.oaex * levels.Previous.oaex));
            }
            else
            {
                // With no zone samples, Previous is cleared instead of left holding zeros.
                levels.Previous = null;
            }
        }

        /// <summary>
        /// Re-invokes itself on the UI thread; if FormHost.Entries is null the result is dropped
        /// and any pending request is lost.
        /// </summary>
        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (FormHost.Entries != null)
            {
                if (FormHost.Entries.InvokeRequired)
                {
                    FormHost.Entries.Invoke(new RunWorkerCompletedEventHandler(OnWorkerCompleted), new object[2] { sender, e });
                    return;
                }
            }
            else
            {
                return;
            }
            // A pending request takes priority: the finished result is discarded and the newer
            // request is started.
            if (pendingRequest != null)
            {
                Enqueue(pendingRequest);
            }
            else if (!e.Cancelled)
            {
                Completed?.Invoke(this, e.Result as MappingLevelsData);
            }
        }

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
