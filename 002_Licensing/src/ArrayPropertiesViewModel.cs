/*
 * Exposes a numbered point to a view as a label and a 3D location, raising PropertyChanged when
 * either actually changes. The constructor subscribes to the point's Changed2 event and computes
 * both values once. Each later change recomputes both, and each update method compares against the
 * stored value, so listeners hear only of real changes.
 */
using System.ComponentModel;
using BRASATRA.Focus;
using S4.Core;
using S4.SignalNetwork.Objects.Interfaces;

namespace Licensing
{
    internal class ArrayPropertiesViewModel : ISelectableReceiver
    {
        private readonly NumberedPoint point;

        private Point3D location;

        private string label;

        public ArrayPropertiesViewModel(NumberedPoint point)
        {
            this.point = point;

            // Subscribing before the first update means no later point change is missed; the
            // subscription is never removed here, so the point keeps this object alive.
            this.point.Changed2 += this.OnPointChanged;
            this.UpdateLabel();

            this.UpdateLocation();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Label
        {
            get
            {
                return this.label;
            }

            private set
            {
                this.label = value;
            }
        }

        public Point3D Location
        {
            get
            {
                return this.location;
            }
        }

        public int ElementCount
        {
            get
            {
                return this.point.Number;
            }
        }

        private void OnPointChanged(object sender, ProjectStageChangeArgs e)
        {
            this.UpdateLabel();

            this.UpdateLocation();
        }

        private void UpdateLabel()
        {
            var newLabel = string.Format(Strings.DefaultNameReceiverX, this.point.Number);

            if (newLabel == this.Label)
            {
                return;
            }

            this.Label = newLabel;

            this.OnPropertyChanged(nameof(this.Label));
        }

        private void UpdateLocation()
        {
            // Z takes the point's number, not a coordinate: origin (2, 5) with number 3 gives (2,
            // 5, 3).
            var newLocation = new Point3D(this.point.OriginX, this.point.OriginY, this.point.Number);

            // A distance no greater than double.Epsilon means the points are practically
            // identical, so no event is raised.
            if ((newLocation - this.Location).Length <= double.Epsilon)
            {
                return;
            }

            this.location = newLocation;

            this.OnPropertyChanged(nameof(this.Location));
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that a listener removed between the null check
            // and the call cannot cause a null invocation.
            var handler = this.PropertyChanged;

            if (null == handler)
            {
                return;
            }

            handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
