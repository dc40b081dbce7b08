/*
 * Derives a mode from the suspension's selected pinpoints and raises ModeChanged only when that
 * mode actually changes. One pinpoint gives Single. Exactly two pinpoints, labelled 1-2A and
 * 22-23B, give Dual. Any other selection, including none, gives Invalid.
 */
using System;
using System.Linq;

using IXVALIN.Statics;
using PluginAdapter = IXVALIN.Statics.PluginAdapter;
using BRASATRA.Plugin.LineArraySuspension;

namespace Geometry
{
    internal class SuspensionModeAdapter : IModeSource
    {
        private readonly ILineArraySuspension _lineArraySuspension;
        private PluginAdapter.Mode _mode;

        public SuspensionModeAdapter(ILineArraySuspension lineArraySuspension)
        {
            _lineArraySuspension = lineArraySuspension;
            _lineArraySuspension.SelectedPinpointsChanged += Update;
            // Runs once during construction, before any handler can be attached, so it only sets
            // the starting mode.
            Update();
        }

        public PluginAdapter.Mode Mode { get { return _mode; } private set { _mode = value; } }

        public event Action ModeChanged;

        private void Update()
        {
            PluginAdapter.Mode mode = DetermineMode();
            if (Mode == mode)
                return;

            Mode = mode;
            ModeChanged?.Invoke();
        }

        private PluginAdapter.Mode DetermineMode()
        {
            if (_lineArraySuspension.SelectedPinpoints.Count() == 1)
                return PluginAdapter.Mode.Single;

            if (_lineArraySuspension.SelectedPinpoints.Count() == 2
                && _lineArraySuspension.SelectedPinpoints.Any(v => v.Label == "1-2A") && _lineArraySuspension.SelectedPinpoints.Any(v => v.Label == "22-23B"))
                return PluginAdapter.Mode.Dual;

            return PluginAdapter.Mode.Invalid;
        }
    }
}
