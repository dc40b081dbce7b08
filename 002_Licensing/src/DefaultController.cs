/*
 * Binds one editable item that has a start and an end point to a properties view. The constructor
 * copies the item's name, point coordinates, anchor mode, length, angle and label into the view,
 * and then listens in both directions. Edits from the view are written onto the item and committed
 * with Apply. The item's name and state events, the shared highlighted-object holder and the
 * label's Released event push values back into the view. Boolean streams from the view are
 * forwarded to a feature-flags object made for this item. Dispose undoes every subscription and
 * disposes the label resource and the view.
 */
using System;

namespace Licensing
{
    internal class DefaultController : IDrawingScope, IDisposable
    {
        private readonly IEditableItem area;
        private readonly INamedResource areaPointLabel;
        private readonly IFeatureFlags coordinateHighlighting;
        private readonly IValueHolder3 highlightedObject;
        private readonly s4fgi.IDefaultView view;
        private readonly ISessionController zoneOperations;
        /// <summary>
        /// Holds the tokens returned by the view's Subscribe calls so Dispose can end them. Plain
        /// event handlers are not kept here; they are detached one by one in Dispose.
        /// </summary>
        private readonly System.Collections.Generic.ICollection<IDisposable> subscriptions = new System.Collections.Generic.List<IDisposable>();
        public DefaultController(IEditableItem area, ISessionController zoneOperations, s4fgi.DefaultViewFactory viewFactory, INamedResourceFactory areaPointLabelFactory, IFeatureFactory coordinateHighlightingFactory, 
            IValueHolder3 highlightedObject)
        {
            if (area == null)
            {
                throw new System.ArgumentNullException(nameof(area));
            }
            if (zoneOperations == null)
            {
                throw new System.ArgumentNullException(nameof(zoneOperations));
            }
            if (viewFactory == null)
            {
                throw new System.ArgumentNullException(nameof(viewFactory));
            }
            if (areaPointLabelFactory == null)
            {
                throw new System.ArgumentNullException(nameof(areaPointLabelFactory));
            }
            if (coordinateHighlightingFactory == null)
            {
                throw new System.ArgumentNullException(nameof(coordinateHighlightingFactory));
            }
            if (highlightedObject == null)
            {
                throw new System.ArgumentNullException(nameof(highlightedObject));
            }
            this.area = area;
            this.zoneOperations = zoneOperations;
            // One feature-flags object is created per item and kept for the controller's lifetime.
            // The boolean toggle handlers write straight into it.
            coordinateHighlighting = coordinateHighlightingFactory.CreateFeatures(this.area);
            this.highlightedObject = highlightedObject;
            // The label resource is opened per item and owned by this controller: its Released
            // event refreshes the label fields, and Dispose disposes it.
            areaPointLabel = areaPointLabelFactory.OpenResource(this.area);
            view = viewFactory.CreateView();
            // The view is filled before any of this controller's handlers are attached, so none of
            // them is subscribed while these initial values are shown.
            view.ShowName(this.area.Name);
            view.ShowStartX(this.area.StartPoint.X);
            view.ShowStartY(this.area.StartPoint.Y);
            view.ShowEndX(this.area.EndPoint.X);
            view.ShowEndY(this.area.EndPoint.Y);
            view.ShowMode(ModeConverter.ToViewMode(this.area.Style));
            // Length and angle are not stored on the item; they are derived from both points
            // through the extension methods each time they are shown.
            view.ShowLength(LineSegmentExtensions.GetLength(this.area));
            view.ShowAngle(LineSegmentExtensions.GetAngle(this.area));
            RefreshLabel();
            view.NameEdited += new System.Action<string>(OnNameEdited);
            view.StartXEdited += new System.Action<double>(OnStartXEdited);
            view.StartYEdited += new System.Action<double>(OnStartYEdited);
            view.EndXEdited += new System.Action<double>(OnEndXEdited);
            view.EndYEdited += new System.Action<double>(OnEndYEdited);
            view.ModeEdited += new System.Action<s4fgi.ViewMode>(OnModeEdited);
            view.LengthEdited += new System.Action<double>(OnLengthEdited);
            view.AngleEdited += new System.Action<double>(OnAngleEdited);
            view.RemoveRequested += new System.Action(OnRemoveRequested);
            // Each Subscribe returns an IDisposable, which is kept in subscriptions and disposed
            // first in Dispose.
            subscriptions.Add(view.SnapToGridChecked.Subscribe(new System.Action<bool>(OnSnapToGridChecked)));
            subscriptions.Add(view.ShowGridChecked.Subscribe(new System.Action<bool>(OnShowGridChecked)));
            subscriptions.Add(view.LoopingChecked.Subscribe(new System.Action<bool>(OnLoopingChecked)));
            subscriptions.Add(view.MutedChecked.Subscribe(new System.Action<bool>(OnMutedChecked)));
            subscriptions.Add(view.ExpandedChecked.Subscribe(new System.Action<bool>(OnExpandedChecked)));
            subscriptions.Add(view.SelectableChecked.Subscribe(new System.Action<bool>(OnSelectableChecked)));
            this.area.NameChanged += new System.Action<string>(OnAreaNameChanged);
            this.area.StateChanged += new System.Action<ItemState2>(OnAreaStateChanged);
            this.highlightedObject.ValueChanged += new System.Action<object>(OnHighlightedObjectChanged);
            // When the label resource raises Released, RefreshLabel re-reads its Name and Path
            // into the view.
            areaPointLabel.Released += new System.Action(RefreshLabel);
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

        public void Open()
        {
            view.Show();
        }

        public void Close()
        {
            view.Hide();
        }

        public void Dispose()
        {
            foreach (IDisposable subscription in subscriptions)
            {
                subscription.Dispose();
            }
            // Removing a newly built delegate still detaches the handler added in the constructor,
            // because delegates compare equal by target and method.
            area.NameChanged -= new System.Action<string>(OnAreaNameChanged);
            area.StateChanged -= new System.Action<ItemState2>(OnAreaStateChanged);
            view.NameEdited -= new System.Action<string>(OnNameEdited);
            view.StartXEdited -= new System.Action<double>(OnStartXEdited);
            view.StartYEdited -= new System.Action<double>(OnStartYEdited);
            view.EndXEdited -= new System.Action<double>(OnEndXEdited);
            view.EndYEdited -= new System.Action<double>(OnEndYEdited);
            view.ModeEdited -= new System.Action<s4fgi.ViewMode>(OnModeEdited);
            view.LengthEdited -= new System.Action<double>(OnLengthEdited);
            view.AngleEdited -= new System.Action<double>(OnAngleEdited);
            view.RemoveRequested -= new System.Action(OnRemoveRequested);
            highlightedObject.ValueChanged -= new System.Action<object>(OnHighlightedObjectChanged);
            areaPointLabel.Released -= new System.Action(RefreshLabel);
            // The label resource and the view are disposed only after every handler on them has
            // been detached.
            areaPointLabel.Dispose();
            ((IDisposable)view).Dispose();
        }

        private void OnHighlightedObjectChanged(object value)
        {
            // A null value and any value that is not an AreaComparer both fail this cast and clear
            // the highlight.
            AreaComparer key = value as AreaComparer;
            if (key == null)
            {
                view.ClearHighlight();
                return;
            }
            // Only the very instance stored in area.Tag turns the highlight on; this is a
            // reference test, not Equals, so an equal but distinct key clears it.
            if (object.ReferenceEquals(key, area.Tag))
            {
                view.Highlight();
                return;
            }
            view.ClearHighlight();
        }

        private void OnRemoveRequested()
        {
            // The session is closed first, then this controller tears itself down; after this the
            // controller's view and label are disposed.
            zoneOperations.CloseSession(area);
            Dispose();
        }

        private void OnNameEdited(string name)
        {
            // The name is taken as typed, with no check, and committed at once with Apply.
            area.Name = name;
            area.Apply();
        }

        private void OnStartXEdited(double x)
        {
            // Negative X is refused: the view is reset to the stored X and the item is left
            // unchanged. For example, typing -5 shows the previous value again, while 0 is
            // accepted and committed.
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

        /// <summary>
        /// The view's mode is mapped to the item's anchor value through the shared two-way table in
        /// ModeConverter.
        /// </summary>
        private void OnModeEdited(s4fgi.ViewMode mode)
        {
            area.Style = ModeConverter.ToCoordinateMode(mode);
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

        private void OnAngleEdited(double angle)
        {
            // The angle is passed straight to SetAngle with no range check, then committed.
            LineSegmentExtensions.SetAngle(area, angle);
            area.Apply();
        }

        private void OnLengthEdited(double length)
        {
            // A negative length is refused, and the view shows the length recomputed from the
            // item's current points.
            if (length < 0d)
            {
                view.ShowLength(LineSegmentExtensions.GetLength(area));
                return;
            }
            LineSegmentExtensions.SetLength(area, length);
            area.Apply();
        }

        private void OnAreaStateChanged(ItemState2 state)
        {
            // Only three states cause a refresh: Unset shows the start point, Pending shows the
            // end point, and both also refresh the derived length and angle. Active shows the
            // anchor mode. Any other state value is ignored.
            switch(state)
            {
                case ItemState2.Unset:
                view.ShowStartX(area.StartPoint.X);
                view.ShowStartY(area.StartPoint.Y);
                view.ShowLength(LineSegmentExtensions.GetLength(area));
                view.ShowAngle(LineSegmentExtensions.GetAngle(area));
                break;

                case ItemState2.Pending:
                view.ShowEndX(area.EndPoint.X);
                view.ShowEndY(area.EndPoint.Y);
                view.ShowLength(LineSegmentExtensions.GetLength(area));
                view.ShowAngle(LineSegmentExtensions.GetAngle(area));
                break;

                case ItemState2.Active:
                view.ShowMode(ModeConverter.ToViewMode(area.Style));
                break;
            }
        }

        /// <summary>
        /// Called once in the constructor and again whenever the label resource raises Released.
        /// </summary>
        private void RefreshLabel()
        {
            view.ShowLabelName(areaPointLabel.Name);
            view.ShowLabelPath(areaPointLabel.Path);
        }

        private void OnAreaNameChanged(string name)
        {
            view.ShowName(name);
        }

        public override string ToString()
        {
            return $"Default Ctrl: {area.Name}";
        }

        /// <summary>
        /// Each toggle copies its value straight onto the feature flags object without comparing it
        /// to the current value.
        /// </summary>
        private void OnSnapToGridChecked(bool isChecked)
        {
            coordinateHighlighting.SnapToGrid = isChecked;
        }

        private void OnShowGridChecked(bool isChecked)
        {
            coordinateHighlighting.ShowGrid = isChecked;
        }

        private void OnLoopingChecked(bool isChecked)
        {
            coordinateHighlighting.Looping = isChecked;
        }

        private void OnMutedChecked(bool isChecked)
        {
            coordinateHighlighting.Muted = isChecked;
        }

        private void OnExpandedChecked(bool isChecked)
        {
            coordinateHighlighting.Expanded = isChecked;
        }

        private void OnSelectableChecked(bool isChecked)
        {
            coordinateHighlighting.Selectable = isChecked;
        }
    }
}
