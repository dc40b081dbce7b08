/*
 * Binds one editable item with start and end points to a polar properties view. Each point is
 * shown both as X/Y and as a radius and angle around an origin at X = 0 and Y = the parent zone's
 * Options.Amount. The constructor fills the view through RefreshAll and RefreshLabel. It then
 * subscribes to view edits, boolean toggle streams, the item's name and state events, the shared
 * highlight holder, the label's Released event and the zone's AmountChanged. Radius and angle
 * edits are turned back into X/Y before they are stored and committed with Apply. Dispose detaches
 * all of these and disposes the label resource and the view.
 */
using System;

namespace Licensing
{
    internal class PolarController : IDrawingScope, System.IDisposable
    {
        private readonly IEditableItem area;
        private readonly INamedResource areaPointLabel;
        private readonly IFeatureFlags coordinateHighlighting;
        private readonly IValueHolder3 highlightedObject;
        /// <summary>
        /// Supplies the origin's Y through Options.Amount. It is read again on every conversion, so
        /// a changed amount is used right away.
        /// </summary>
        private readonly IGroupNode2 parentZone;
        private readonly s4fgi.IPolarView view;
        private readonly ISessionController zoneOperations;
        private readonly System.Collections.Generic.ICollection<System.IDisposable> subscriptions = new System.Collections.Generic.List<System.IDisposable>();

        public PolarController(IEditableItem area, IGroupNode2 parentZone, ISessionController zoneOperations, s4fgi.PolarViewFactory audienceAreaRelativePropertiesViewFactory, INamedResourceFactory areaPointLabelFactory, IFeatureFactory coordinateHighlightingFactory, 
            IValueHolder3 highlightedObject)
        {
            if (area == null)
            {
                throw new ArgumentNullException(nameof(area));
            }
            if (parentZone == null)
            {
                throw new ArgumentNullException(nameof(parentZone));
            }
            if (zoneOperations == null)
            {
                throw new ArgumentNullException(nameof(zoneOperations));
            }
            if (audienceAreaRelativePropertiesViewFactory == null)
            {
                throw new ArgumentNullException(nameof(audienceAreaRelativePropertiesViewFactory));
            }
            if (areaPointLabelFactory == null)
            {
                throw new ArgumentNullException(nameof(areaPointLabelFactory));
            }
            if (coordinateHighlightingFactory == null)
            {
                throw new ArgumentNullException(nameof(coordinateHighlightingFactory));
            }
            if (highlightedObject == null)
            {
                throw new ArgumentNullException(nameof(highlightedObject));
            }
            this.area = area;
            this.parentZone = parentZone;
            this.zoneOperations = zoneOperations;
            coordinateHighlighting = coordinateHighlightingFactory.CreateFeatures(this.area);
            this.highlightedObject = highlightedObject;
            areaPointLabel = areaPointLabelFactory.OpenResource(this.area);
            view = audienceAreaRelativePropertiesViewFactory.CreateView();
            // Both points, the name, the mode and the label are shown before any handler is
            // attached.
            RefreshAll();
            RefreshLabel();
            view.NameEdited += new System.Action<string>(OnNameEdited);
            view.StartXEdited += new System.Action<double>(OnStartXEdited);
            view.StartYEdited += new System.Action<double>(OnStartYEdited);
            view.StartRadiusEdited += new System.Action<double>(OnStartRadiusEdited);
            view.StartAngleEdited += new System.Action<double>(OnStartAngleEdited);
            view.EndXEdited += new System.Action<double>(OnEndXEdited);
            view.EndYEdited += new System.Action<double>(OnEndYEdited);
            view.EndRadiusEdited += new System.Action<double>(OnEndRadiusEdited);
            view.EndAngleEdited += new System.Action<double>(OnEndAngleEdited);
            view.ModeEdited += new System.Action<s4fgi.ViewMode>(OnModeEdited);
            view.RemoveRequested += new System.Action(OnRemoveRequested);
            subscriptions.Add(view.SnapToGridChecked.Subscribe(new System.Action<bool>(OnSnapToGridChecked)));
            subscriptions.Add(view.ShowGridChecked.Subscribe(new System.Action<bool>(OnShowGridChecked)));
            subscriptions.Add(view.AutoPlayChecked.Subscribe(new System.Action<bool>(OnAutoPlayChecked)));
            subscriptions.Add(view.LockPositionChecked.Subscribe(new System.Action<bool>(OnLockPositionChecked)));
            subscriptions.Add(view.LoopingChecked.Subscribe(new System.Action<bool>(OnLoopingChecked)));
            subscriptions.Add(view.MutedChecked.Subscribe(new System.Action<bool>(OnMutedChecked)));
            subscriptions.Add(view.VisibleChecked.Subscribe(new System.Action<bool>(OnVisibleChecked)));
            subscriptions.Add(view.SoloedChecked.Subscribe(new System.Action<bool>(OnSoloedChecked)));
            this.area.NameChanged += new System.Action<string>(OnAreaNameChanged);
            this.area.StateChanged += new System.Action<ItemState2>(OnAreaStateChanged);
            this.highlightedObject.ValueChanged += new System.Action<object>(OnHighlightedObjectChanged);
            areaPointLabel.Released += new System.Action(RefreshLabel);
            // The zone's amount moves the origin, so a change to it must refresh every polar value
            // on display.
            this.parentZone.Options.AmountChanged += new System.Action<double>(OnOriginYChanged);
        }

        public s4fgi.IAudienceView View
        {
            get
            {
                return view;
            }
        }

        public IEditableItem Area
        {
            get
            {
                return area;
            }
        }
        
        public void Dispose()
        {
            foreach (System.IDisposable subscription in subscriptions)
            {
                subscription.Dispose();
            }

            view.NameEdited -= new System.Action<string>(OnNameEdited);
            view.StartXEdited -= new System.Action<double>(OnStartXEdited);
            view.StartYEdited -= new System.Action<double>(OnStartYEdited);
            view.StartRadiusEdited -= new System.Action<double>(OnStartRadiusEdited);
            view.StartAngleEdited -= new System.Action<double>(OnStartAngleEdited);
            view.EndXEdited -= new System.Action<double>(OnEndXEdited);
            view.EndYEdited -= new System.Action<double>(OnEndYEdited);
            view.EndRadiusEdited -= new System.Action<double>(OnEndRadiusEdited);
            view.EndAngleEdited -= new System.Action<double>(OnEndAngleEdited);
            view.ModeEdited -= new System.Action<s4fgi.ViewMode>(OnModeEdited);
            view.RemoveRequested -= new System.Action(OnRemoveRequested);
            area.NameChanged -= new System.Action<string>(OnAreaNameChanged);
            area.StateChanged -= new System.Action<ItemState2>(OnAreaStateChanged);
            highlightedObject.ValueChanged -= new System.Action<object>(OnHighlightedObjectChanged);
            areaPointLabel.Released -= new System.Action(RefreshLabel);
            // The zone's handler is detached along with the rest, before the label resource and
            // the view are disposed.
            parentZone.Options.AmountChanged -= new System.Action<double>(OnOriginYChanged);
            areaPointLabel.Dispose();
            ((System.IDisposable)view).Dispose();
        }

        public void Open()
        {
            view.Show();
        }

        public void Close()
        {
            view.Hide();
        }

        private void RefreshAll()
        {
            RefreshName();
            RefreshMode();
            RefreshStartPoint();
            RefreshEndPoint();
        }

        private void RefreshName()
        {
            view.ShowName(area.Name);
        }

        private void RefreshMode()
        {
            view.ShowMode(ModeConverter.ToViewMode(area.Style));
        }

        /// <summary>
        /// Keeps the point's current radius from the origin and places it at the new angle. The
        /// angle is in radians, as Math.Cos and Math.Sin take. Example: with Amount = 2 and start
        /// (3, 6), the offset Y is 4 and the radius is 5, so angle 0 gives (5, 2). A point at the
        /// origin has radius 0 and stays at (0, Amount) for any angle.
        /// </summary>
        private void OnStartAngleEdited(double angle)
        {
            double x = area.StartPoint.X;
            double offsetY = StartOffsetY();
            double radius = Math.Sqrt(x * x + offsetY * offsetY);
            area.StartPoint = new EventRunner.Point2D(radius * Math.Cos(angle), radius * Math.Sin(angle) + parentZone.Options.Amount);
            area.Apply();
        }

        private void OnEndAngleEdited(double angle)
        {
            double x = area.EndPoint.X;
            double offsetY = EndOffsetY();
            double radius = Math.Sqrt(x * x + offsetY * offsetY);
            area.EndPoint = new EventRunner.Point2D(radius * Math.Cos(angle), radius * Math.Sin(angle) + parentZone.Options.Amount);
            area.Apply();
        }

        /// <summary>
        /// Keeps the point's current angle and sets the new radius. Example: with Amount = 2 and
        /// start (3, 6), the angle is atan2(4, 3), and radius 10 gives (6, 10). At the origin
        /// Atan2(0, 0) is 0, so radius r gives (r, Amount). A negative radius puts the point on the
        /// opposite side of the origin.
        /// </summary>
        private void OnStartRadiusEdited(double radius)
        {
            double angle = Math.Atan2(StartOffsetY(), area.StartPoint.X);
            area.StartPoint = new EventRunner.Point2D(radius * Math.Cos(angle), radius * Math.Sin(angle) + parentZone.Options.Amount);
            area.Apply();
        }

        private void OnEndRadiusEdited(double radius)
        {
            double angle = Math.Atan2(EndOffsetY(), area.EndPoint.X);
            area.EndPoint = new EventRunner.Point2D(radius * Math.Cos(angle), radius * Math.Sin(angle) + parentZone.Options.Amount);
            area.Apply();
        }

        /// <summary>
        /// This is Y measured from the origin. It can be negative even though direct Y edits refuse
        /// negative values.
        /// </summary>
        private double StartOffsetY()
        {
            return area.StartPoint.Y - parentZone.Options.Amount;
        }

        private double EndOffsetY()
        {
            return area.EndPoint.Y - parentZone.Options.Amount;
        }

        private void OnModeEdited(s4fgi.ViewMode mode)
        {
            area.Style = ModeConverter.ToCoordinateMode(mode);
            area.Apply();
        }

        /// <summary>
        /// Direct X/Y edits refuse negative values by showing the stored value again and leaving
        /// the item unchanged.
        /// </summary>
        private void OnStartXEdited(double x)
        {
            if (x < 0d)
            {
                view.ShowStartX(area.StartPoint.X);
                return;
            }
            area.StartPoint = new EventRunner.Point2D(x, area.StartPoint.Y);
            area.Apply();
        }

        private void OnStartYEdited(double y)
        {
            if (y < 0d)
            {
                view.ShowStartY(area.StartPoint.Y);
                return;
            }
            area.StartPoint = new EventRunner.Point2D(area.StartPoint.X, y);
            area.Apply();
        }

        private void OnEndXEdited(double x)
        {
            if (x < 0d)
            {
                view.ShowEndX(area.EndPoint.X);
                return;
            }
            area.EndPoint = new EventRunner.Point2D(x, area.EndPoint.Y);
            area.Apply();
        }

        private void OnEndYEdited(double y)
        {
            if (y < 0d)
            {
                view.ShowEndY(area.EndPoint.Y);
                return;
            }
            area.EndPoint = new EventRunner.Point2D(area.EndPoint.X, y);
            area.Apply();
        }

        private void OnAreaStateChanged(ItemState2 state)
        {
            // Unset refreshes the start point, Pending the end point and Active the mode. Any
            // other state is ignored.
            switch (state)
            {
                case ItemState2.Unset:
                    RefreshStartPoint();
                    break;
                case ItemState2.Pending:
                    RefreshEndPoint();
                    break;
                case ItemState2.Active:
                    RefreshMode();
                    break;
            }
        }

        private void RefreshEndPoint()
        {
            // Shows the raw X/Y together with the polar form. Atan2 returns an angle in radians
            // between -π and π.
            double offsetY = EndOffsetY();
            EventRunner.Point2D end = area.EndPoint;
            view.ShowEndX(end.X);
            view.ShowEndY(end.Y);
            view.ShowEndAngle(Math.Atan2(offsetY, end.X));
            // The radius shown is the Length of a point built from X and the offset Y.
            view.ShowEndRadius(new EventRunner.Point2D(end.X, offsetY).Length);
        }

        private void RefreshStartPoint()
        {
            double offsetY = StartOffsetY();
            EventRunner.Point2D start = area.StartPoint;
            view.ShowStartX(start.X);
            view.ShowStartY(start.Y);
            view.ShowStartAngle(Math.Atan2(offsetY, start.X));
            view.ShowStartRadius(new EventRunner.Point2D(start.X, offsetY).Length);
        }

        private void RefreshLabel()
        {
            view.ShowLabelName(areaPointLabel.Name);
            view.ShowLabelPath(areaPointLabel.Path);
        }

        private void OnHighlightedObjectChanged(object value)
        {
            AreaComparer key = value as AreaComparer;
            if (key == null)
            {
                view.ClearHighlight();
                return;
            }
            if (object.ReferenceEquals(key, area.Tag))
            {
                view.Highlight();
                return;
            }
            view.ClearHighlight();
        }

        private void OnAreaNameChanged(string name)
        {
            view.ShowName(name);
        }

        private void OnOriginYChanged(double originY)
        {
            // The amount passed in is not used; RefreshAll reads Options.Amount again and
            // recomputes every field, along with the name and mode.
            RefreshAll();
        }

        private void OnRemoveRequested()
        {
            // The session is closed first, and then this controller disposes itself.
            zoneOperations.CloseSession(area);
            Dispose();
        }

        private void OnNameEdited(string name)
        {
            area.Name = name;
            area.Apply();
        }

        public override string ToString()
        {
            return $"Polar Ctrl: {area.Name}";
        }

        private void OnSnapToGridChecked(bool isChecked)
        {
            coordinateHighlighting.SnapToGrid = isChecked;
        }

        private void OnShowGridChecked(bool isChecked)
        {
            coordinateHighlighting.ShowGrid = isChecked;
        }

        private void OnAutoPlayChecked(bool isChecked)
        {
            coordinateHighlighting.AutoPlay = isChecked;
        }

        private void OnLockPositionChecked(bool isChecked)
        {
            coordinateHighlighting.LockPosition = isChecked;
        }

        private void OnLoopingChecked(bool isChecked)
        {
            coordinateHighlighting.Looping = isChecked;
        }

        private void OnMutedChecked(bool isChecked)
        {
            coordinateHighlighting.Muted = isChecked;
        }

        private void OnVisibleChecked(bool isChecked)
        {
            coordinateHighlighting.Visible = isChecked;
        }

        private void OnSoloedChecked(bool isChecked)
        {
            coordinateHighlighting.Soloed = isChecked;
        }
     }
}
