/*
 * Keeps a list of notifications that grade a load calculation for the flown array and rebuilds it
 * whenever an input model changes. Each change cancels the running calculation and then does one
 * of three things: it clears the list (not flown, or fewer than two values), shows an
 * invalid-configuration warning, or shows an in-progress item and starts a new background
 * calculation. The result is applied on the scheduler's thread, where X is graded against two
 * thresholds and, in dual mode, front and rear loads from Y and Z are added. ItemsChanged fires
 * after each change to the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using IXVALIN.Statics;
using PluginAdapter = IXVALIN.Statics.PluginAdapter;
using IXVALIN.Statics.Properties;
using BRASATRA.Plugin.LineArrayMechanics;
using BRASATRA.Plugin.Notifications;
using BRASATRA.Plugin.Units;

namespace Geometry
{
    internal class StaticNotifier : INotifications
    {
        private readonly List<INotification> _notifications = new List<INotification>();
        internal const double FailureThreshold = 2.0;
        internal const double WarningThreshold = 4.0;
        /// <summary>
        /// Preformatted once so messages quote the thresholds with two decimals, e.g. "2.00" and
        /// "4.00".
        /// </summary>
        private readonly string _failedThreshold = FailureThreshold.ToString("0.00");
        private readonly string _warningThreshold = WarningThreshold.ToString("0.00");
        private IUnitSystem _unitSystem;
        private IScalarSource _scalarSource;
        private ILineArrayMechanics _lineArrayMechanics;
        private IValueSource _valueSource;
        private IModeSource _modeSource;
        private IDataLoader _dataLoader;
        private IDefaultScheduler _scheduler;
        /// <summary>
        /// The latest calculation; replaced on every change and compared by its continuation to
        /// recognise results from superseded runs.
        /// </summary>
        private IAsyncLoader<Position> _calculation;
        /// <summary>
        /// The handler attached to the latest result, kept so the next start can wait for it to
        /// finish.
        /// </summary>
        private Task _resultContinuation;

        public IEnumerable<INotification> Items { get { return _notifications; } }

        public event Action ItemsChanged;

        /// <summary>
        /// Subscribes the same handler to all five sources and runs it once, so the list reflects
        /// the current state straight after initialisation.
        /// </summary>
        public void Initialize(IUnitSystem unitSystem, IScalarSource scalarSource, ILineArrayMechanics lineArrayMechanics,
            IValueSource valueSource, IModeSource modeSource, IDataLoader dataLoader,
            IDefaultScheduler scheduler)
        {
            _scheduler = scheduler;
            _dataLoader = dataLoader;
            _modeSource = modeSource;
            _valueSource = valueSource;
            _lineArrayMechanics = lineArrayMechanics;
            _scalarSource = scalarSource;
            _unitSystem = unitSystem;
            _scalarSource.ScalarChanged += HandleModelChanged;
            _unitSystem.Changed += HandleModelChanged;
            _modeSource.ModeChanged += HandleModelChanged;
            _valueSource.ValuesChanged += HandleModelChanged;
            _lineArrayMechanics.IsFlownChanged += HandleModelChanged;
            HandleModelChanged();
        }

        private void HandleModelChanged()
        {
            _calculation?.Cancel();
            // Clearing the reference makes the old run's continuation fail its identity check, so
            // a result that completed just before cancellation is also discarded.
            _calculation = null;

            if (IsNotFlown() || HasTooFewValues())
            {
                UpdateNotificationsForPending();
            }
            else if (IsModeInvalid())
            {
                UpdateNotificationsForInvalidConfiguration();
            }
            else
            {
                UpdateNotificationsForCalculationInProgress();
                UpdateNotificationsForPinpointBasedPayloadCalculation();
            }
        }

        private bool IsNotFlown()
        {
            return !_lineArrayMechanics.IsFlown;
        }

        private bool HasTooFewValues()
        {
            return _valueSource.Values.Count() < 2;
        }

        private bool IsModeInvalid()
        {
            return _modeSource.Mode == PluginAdapter.Mode.Invalid;
        }

        private bool IsInputInvalid()
        {
            return _notifications.Count == 1 && _notifications[0].Message == Resources.InvalidPinpointConfiguration;
        }

        private void UpdateNotificationsForPinpointBasedPayloadCalculation()
        {
            // Captured now so the result is formatted for the mode that requested it, even if the
            // mode changes while the calculation runs.
            var mode = _modeSource.Mode;
            // Every value gets the same fixed label; single mode requests low resolution, and the
            // only other mode reaching here, dual, requests high.
            var calculation = _dataLoader.Load(
                Enumerable.Repeat("HDL50-A", _valueSource.Values.Count()),
                _valueSource.Values,
                InterpolationMode.Default,
                _scalarSource.Scalar,
                _modeSource.Mode == PluginAdapter.Mode.Single ? ResolutionLevel.Low : ResolutionLevel.High,
                SmoothingMode.None);
            _calculation = calculation;

            // Blocks until the previous run's result handler has finished before attaching a new
            // one.
            _resultContinuation?.Wait();

            _resultContinuation = _calculation.ResultTask.ContinueWith(
                task =>
                {
                    if (calculation == _calculation)
                        UpdateNotificationsForPinpointCalculationResult(task, mode);
                }, _scheduler.Scheduler);
        }

        private void UpdateNotificationsForPending()
        {
            // Skips raising ItemsChanged when the list is already empty.
            if (_notifications.Any() == false)
                return;

            _notifications.Clear();
            ItemsChanged?.Invoke();
        }

        private void UpdateNotificationsForInvalidConfiguration()
        {
            // The warning is already the only item, so it is neither re-added nor announced again.
            if (IsInputInvalid())
            {
                return;
            }

            _notifications.Clear();
            AddWarningItem(Resources.InvalidPinpointConfiguration);
            ItemsChanged?.Invoke();
        }

        private void AddInformationItem(string message)
        {
            AddItem(Severity.Info, message);
        }

        private void AddWarningItem(string message)
        {
            AddItem(Severity.Warning, message);
        }

        private void AddErrorItem(string message)
        {
            AddItem(Severity.Error, message);
        }

        private void AddInProgress(string message)
        {
            AddItem(Severity.InProgress, message);
        }

        private void AddFulfilled(string message)
        {
            AddItem(Severity.Success, message);
        }

        private void AddItem(Severity severity, string message)
        {
            _notifications.Add(new Notification(severity, message));
        }

        private void UpdateNotificationsForCalculationInProgress()
        {
            // Leaves a single in-progress item in place across successive restarts instead of
            // clearing it and raising the event again.
            if (IsPinpointCalculationNotFinished())
            {
                return;
            }

            _notifications.Clear();
            AddInProgress(Resources.InProgress);
            ItemsChanged?.Invoke();
        }

        private bool IsPinpointCalculationNotFinished()
        {
            return _notifications.Count == 1 && _notifications[0].Message == Resources.InProgress;
        }

        private void UpdateNotificationsForPinpointCalculationResult(Task<Position> task, PluginAdapter.Mode mode)
        {
            // Canceled runs leave the list alone; the run that replaced them owns the update.
            if (task.IsCanceled)
            {
                return;
            }

            _notifications.Clear();

            if (task.IsFaulted)
            {
                // GetBaseException unwraps the task's AggregateException to the exception thrown
                // by the calculation itself.
                AddErrorItem(task.Exception.GetBaseException().Message);
                ItemsChanged?.Invoke();
                return;
            }

            var result = task.Result;
            var roundedMaxValue = Math.Round(result.X, 2);
            var roundedMaxValueToString = roundedMaxValue.ToString("0.00");
            // X is rounded before grading: below 2.00 fails, below 4.00 warns, and anything else
            // passes. For example, 3.996 rounds to 4.00 and passes, while 1.994 rounds to 1.99 and
            // fails.
            if (roundedMaxValue < FailureThreshold)
            {
                var formatString = string.Format(Resources.FailedFormat, roundedMaxValueToString, _failedThreshold);
                AddErrorItem(formatString);
            }
            else if (roundedMaxValue < WarningThreshold)
            {
                var formatString = string.Format(Resources.WarningFormat, roundedMaxValueToString, _warningThreshold);
                AddWarningItem(formatString);
            }
            else
            {
                // The pass message quotes the warning threshold, which is the bound the value
                // cleared.
                var formatString = string.Format(Resources.FulfilledFormat, roundedMaxValueToString, _warningThreshold);
                AddFulfilled(formatString);
            }
            // ItemsChanged for the graded result is raised inside this call, after the
            // informational items are appended.
            AddToolTipDisclaimer(result, mode);
        }

        private void AddToolTipDisclaimer(Position result, PluginAdapter.Mode mode)
        {
            if (mode == PluginAdapter.Mode.Dual)
            {
                var unit = _unitSystem.CurrentDefaultMass.Symbol;
                // Y is reported as the front load and Z as the rear load, both formatted in the
                // current default mass unit.
                var frontLoad = _unitSystem.CurrentDefaultMass.ToFormattedUnitString(result.Y);
                var rearLoad = _unitSystem.CurrentDefaultMass.ToFormattedUnitString(result.Z);
                AddInformationItem(string.Format(Resources.FrontLoadFormat, frontLoad, unit));
                AddInformationItem(string.Format(Resources.RearLoadFormat, rearLoad, unit));
            }

            AddInformationItem(Resources.Disclaimer);
            ItemsChanged?.Invoke();
        }

        /// <summary>
        /// Immutable notification built from a severity and a message; Details is always empty.
        /// </summary>
        private class Notification : INotification
        {
            private readonly string _message;
            private readonly string _details;
            private readonly Severity _severity;

            public Notification(Severity severity, string message)
            {
                _severity = severity;
                _message = message;
                _details = "";
            }

            public string Message { get { return _message; } }

            public string Details { get { return _details; } }

            public Severity Severity { get { return _severity; } }
        }
    }
}
