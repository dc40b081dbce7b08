using System;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Focus.Model.SoundSources.Linearray;

namespace Licensing
{
    // Provides frame transformation extensions used anywhere in the namespace
    internal static class TransformExtensions
    {
        public static Paths.PlaneWithCoordinateSystem TransformByMatrix(this Paths.IScene source, Paths.PlaneWithCoordinateSystem frame)
        {
            // The unit points in the 2D frame: a at the origin, b one step along the second axis,
            // c one step along the first.
            EventRunner.Point2D a = EventRunner.Point2D.Zero(), b = new EventRunner.Point2D(0d, 1d), c = new EventRunner.Point2D(1d, 0d);
            // Maps the frame origin into 3D through the source, and the axes as differences from
            // it. With origin (1,2,0) and mapped b at (1,3,0), axisB is (0,1,0).
            EventRunner.Point3D origin = ((Paths.IScene)source).Forward(frame.ToWorldPoint(a));
            EventRunner.Point3D axisB = ((Paths.IScene)source).Forward(frame.ToWorldPoint(b)) - origin;
            EventRunner.Point3D axisC = ((Paths.IScene)source).Forward(frame.ToWorldPoint(c)) - origin;
            // The first axis passed is the one from c, the second the one from b.
            return new Paths.PlaneWithCoordinateSystem(new Paths.Plane(origin, axisC, axisB), origin, axisC, axisB);
        }

        /// <summary>
        /// Keeps the frame's axes but moves its origin to the given point.
        /// </summary>
        public static Paths.PlaneWithCoordinateSystem TranslateFrame(this Paths.PlaneWithCoordinateSystem frame, EventRunner.Point3D origin)
        {
            EventRunner.Point2D a = EventRunner.Point2D.Zero(), b = new EventRunner.Point2D(0d, 1d), c = new EventRunner.Point2D(1d, 0d);
            EventRunner.Point3D start = frame.ToWorldPoint(a);
            EventRunner.Point3D axisB = frame.ToWorldPoint(b) - start;
            EventRunner.Point3D axisC = frame.ToWorldPoint(c) - start;
            return new Paths.PlaneWithCoordinateSystem(new Paths.Plane(origin, axisC, axisB), origin, axisC, axisB);
        }

        /// <summary>
        /// Maps both body end points through the frame.
        /// </summary>
        public static Paths.Interval MapFramePoints(this Paths.PlaneWithCoordinateSystem frame, Paths.Body body)
        {
            return new Paths.Interval(frame.ProjectToPlane(body.Start), frame.ProjectToPlane(body.End));
        }
    }

    // Observes a ComboBox and updates the selected index based on the current gain of an element.
    internal class GainSelector : IDisposable
    {
        // List of available options.
        private static readonly Units2.LabeledValue[] Options = GainTable.GainValues.Select(gain => new Units2.LabeledValue(gain, string.Format("{0:+0;-0;0}", gain))).ToArray();
        // Represents the GUI observed for property changed.
        private readonly ComboBox _comboBox;
        // Represents the ElementProperty observed for property changed.
        private readonly IPlaybackState _state;
        // Marks the last updated value.
        private double _lastValue;

        // Initializes and registers for refresh events of the passed model object.
        public GainSelector(IPlaybackState state)
        {
            _comboBox = new ComboBox();
            _comboBox.Size = new System.Drawing.Size(44, 21);
            _comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboBox.Items.AddRange((object[])Options);
            // Silence events during init.
            _state = state;
            this.Refresh();
            // Register for changed events.
            _comboBox.SelectedIndexChanged += this.OnSelectedIndexChanged;
            _state.ElementChanged += this.OnElementChanged;
        }

        // Returns the ComboBox representing the observing GUI to the observed ElementProperty.
        public ComboBox GainComboBox
        {
            get
            {
                return _comboBox;
            }
        }

        // Unregister for external events before disposing.
        public void Dispose()
        {
            // The combo box selection handler is not detached here. Disposing the combo box is
            // left to this class.
            _state.ElementChanged -= this.OnElementChanged;
            _comboBox.Dispose();
        }

        // Updates the selected index based on the current ElementProperty values.
        private void Refresh()
        {
            _comboBox.SelectedIndex = Units2.LabeledValue.FindNearestIndex(_state.Position, Options);
            this.UpdateEnabled();
            this.RefreshAllProperties();
        }

        // Refreshes all ElementProperty at once.
        private void RefreshAllProperties()
        {
            // Visits every enum value. Any value missing from the switch below makes the
            // constructor throw.
            foreach (ElementProperty property in Enum.GetValues(typeof(ElementProperty)))
            {
                this.OnElementChanged(property);
            }
        }

        // Refreshed only relevant data for the changed property.
        private void OnElementChanged(ElementProperty property)
        {
            switch (property)
            {
                case ElementProperty.Gain:
                    {
                        // Recorded before setting the index, so the selection event that follows
                        // sees an equal value and does not write back.
                        this._lastValue = _state.Position;
                        _comboBox.SelectedIndex = Units2.LabeledValue.FindNearestIndex(_state.Position, Options);
                        return;
                    }
                case ElementProperty.HasGain:
                case ElementProperty.IsGainSetable:
                    {
                        this.UpdateEnabled();
                        return;
                    }
                case ElementProperty.BoxTypeLabel:
                case ElementProperty.InputConfig:
                    return;
                default:
                    // Guards against enum values added without a case here.
                    throw new Exception("Unknown property changed: " + property.ToString());
            }
        }

        // Refreshes general ComboBox states.
        private void UpdateEnabled()
        {
            // Enabled only when both flags are set.
            this._comboBox.Enabled = _state.IsPaused && _state.IsPlaying;
        }

        // Forwards the selected index back to the ElementProperty value.
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            double value = ((Units2.LabeledValue)_comboBox.SelectedItem).Value;
            // Skips the write when the chosen gain equals the value last synced from or to the
            // state, so updates cannot loop.
            if (Math.Abs(value - this._lastValue) < double.Epsilon)
                return;
            this._lastValue = value;
            _state.Position = value;
        }
    }
}
