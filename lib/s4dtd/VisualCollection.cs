using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using s4dtg;

namespace s4dtd
{
    /// <summary>
    /// The tool tree of a 2-D view and what takes the view's input for it (a session's PointerInfo):
    /// it keeps the nodes with their subtrees and the keys held down, and hands the pointer's input
    /// to the tools of the enabled nodes on the selected levels (all levels while none is selected)
    /// that the pointer hits (see Curve; a tool with no Frame is hit everywhere) and that have an
    /// ActionButton of its kind, with that button's id and the pointer's world point. Hover tools
    /// are told when the pointer enters, moves over and leaves them; click and wheel buttons are
    /// pressed (a wheel notch is a press) and released; the tools a press hits keep the input until
    /// the release and take the moves between as a drag. A right release offers the menu of the
    /// first hit tool with a RightButtonMenu button, whose entries go to its OnActivated.
    /// </summary>
    public class VisualCollection : IVisualCollection, PointerInfo
    {
        private readonly Dictionary<ObjectId, IGridNode> roots = new Dictionary<ObjectId, IGridNode>();

        private readonly KeyState keys = new KeyState();

        private readonly ObjectId context = new ObjectId();

        private EventClickMouseButton pressed = EventClickMouseButton.None;

        private bool dragging;

        private Point2D pointer = Point2D.Zero();

        private ICellBehavior menuTool;

        private List<ICellBehavior> captured = new List<ICellBehavior>();

        private double pixelsPerUnit = 1d;

        private List<ICellBehavior> hovered = new List<ICellBehavior>();

        public bool IsEnabled { get; set; } = true;

        public SortedSet<int> SelectedIndices { get; } = new SortedSet<int>();

        public IGridContext Context => keys;

        ObjectId PointerInfo.Context => context;

        public void SelectIndex(int level)
        {
            SelectedIndices.Add(level);
        }

        public void DeselectIndex(int level)
        {
            SelectedIndices.Remove(level);
        }

        public void AddNodes(IEnumerable<IGridNode> nodes)
        {
            foreach (IGridNode node in nodes)
            {
                roots[node.Id] = node;
            }
        }

        public void RemoveNodes(IEnumerable<ObjectId> ids)
        {
            foreach (ObjectId id in ids)
            {
                roots.Remove(id);
            }
        }

        public void OnPressed(EventClickMouseButton button)
        {
            if (!IsEnabled || (button != EventClickMouseButton.Left && button != EventClickMouseButton.Right))
            {
                return;
            }
            pressed = button;
            dragging = false;
            captured = HitTools().ToList();
            Dispatch(captured, ClickKind(), (t, id, p) => t.OnPressed(id, p));
        }

        public void OnReleased(EventClickMouseButton button)
        {
            if (button != pressed)
            {
                return;
            }
            if (dragging)
            {
                Dispatch(captured, DragKind(), (t, id, p) => t.OnDragEnded(id, p));
            }
            Dispatch(captured, ClickKind(), (t, id, p) => t.OnReleased(id, p));
            pressed = EventClickMouseButton.None;
            dragging = false;
            captured = new List<ICellBehavior>();
        }

        public void OnWheel(EventClickMouseButton button)
        {
            ActionKind kind = button == EventClickMouseButton.WheelUp ? ActionKind.WheelUp : ActionKind.WheelDown;
            Dispatch(HitTools(), kind, (t, id, p) => t.OnPressed(id, p));
        }

        /// <summary>A behaviour has no double-click input: two clicks reach it as two presses and releases.</summary>
        public void OnDoubleClicked()
        {
        }

        public void OnMoved(Point2D world, Point2D pixel)
        {
            pointer = world;
            if (pressed == EventClickMouseButton.None)
            {
                Hover(HitTools().ToList());
                return;
            }
            if (!dragging)
            {
                dragging = true;
                Dispatch(captured, DragKind(), (t, id, p) => t.OnDragStarted(id, p));
            }
            Dispatch(captured, DragKind(), (t, id, p) => t.OnDragged(id, p));
        }

        public void OnLeft()
        {
            if (dragging)
            {
                OnReleased(pressed);
            }
            pressed = EventClickMouseButton.None;
            Hover(new List<ICellBehavior>());
        }

        public void OnKeyDown(KeyCode key)
        {
            keys.Set(key, true);
        }

        public void OnKeyUp(KeyCode key)
        {
            keys.Set(key, false);
        }

        public bool TryGetMenu(out ChangeLogBase menu)
        {
            menuTool = HitTools().FirstOrDefault(t => t.EditModes.Any(m => m.Kind == ActionKind.RightButtonMenu) && t.Session != null);
            menu = menuTool?.Session;
            return menu != null;
        }

        public void OnItemClicked(ObjectId item)
        {
            menuTool?.OnActivated(item);
        }

        /// <summary>The view's scale turns tolerances in pixels or metres into world units.</summary>
        public void OnResized(double horizontal, double vertical)
        {
            pixelsPerUnit = Math.Max(Math.Abs(horizontal), Math.Abs(vertical));
        }

        /// <summary>Tells the hover tools the pointer left, moved over or entered.</summary>
        private void Hover(List<ICellBehavior> hit)
        {
            Dispatch(hovered.Except(hit), ActionKind.Hover, (t, id, p) => t.OnLeft(id, p));
            Dispatch(hit.Intersect(hovered), ActionKind.Hover, (t, id, p) => t.OnMoved(id, p));
            Dispatch(hit.Except(hovered), ActionKind.Hover, (t, id, p) => t.OnEntered(id, p));
            hovered = hit;
        }

        private ActionKind ClickKind()
        {
            return pressed == EventClickMouseButton.Left ? ActionKind.LeftClick : ActionKind.RightClick;
        }

        private ActionKind DragKind()
        {
            return pressed == EventClickMouseButton.Left ? ActionKind.LeftDrag : ActionKind.RightClick;
        }

        private void Dispatch(IEnumerable<ICellBehavior> tools, ActionKind kind, Action<ICellBehavior, ObjectId, Point2D> handler)
        {
            // The tools are collected before any is called, so a tool that changes the tree acts on
            // the tree as it stood.
            foreach (ICellBehavior tool in tools.ToList())
            {
                ActionButton button = tool.EditModes.FirstOrDefault(m => m.Kind == kind);
                if (button != null)
                {
                    handler(tool, button.wweb, pointer);
                }
            }
        }

        /// <summary>The active tools the pointer hits, those of the highest level first.</summary>
        private IEnumerable<ICellBehavior> HitTools()
        {
            if (!IsEnabled)
            {
                return Enumerable.Empty<ICellBehavior>();
            }
            return roots.Values.SelectMany(Flatten)
                .Where(n => n.IsEnabled && (SelectedIndices.Count == 0 || SelectedIndices.Contains(n.Level)))
                .OrderByDescending(n => n.Level)
                .SelectMany(n => n.Tools)
                .Where(Hits);
        }

        private bool Hits(ICellBehavior tool)
        {
            Curve frame = tool.Frame;
            if (frame == null)
            {
                return true;
            }
            double tolerance = frame.Angle;
            if (frame.Priority == Alignment2.Pixel)
            {
                tolerance /= pixelsPerUnit;
            }
            else if (frame.Priority == Alignment2.Physical)
            {
                tolerance *= MetricUnits.DotsPerInch * 39.37007874015748 / pixelsPerUnit;
            }
            return frame.Transform(pointer).Length <= tolerance;
        }

        private static IEnumerable<IGridNode> Flatten(IGridNode node)
        {
            return new[] { node }.Concat(node.Children.SelectMany(Flatten));
        }

        /// <summary>The keys held down, told to the tools as they change.</summary>
        private class KeyState : IGridContext
        {
            private readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

            public event Action<KeyCode> yoyp;

            public event Action<KeyCode> yoyq;

            public bool shyt(KeyCode key)
            {
                return down.Contains(key);
            }

            public void Set(KeyCode key, bool isDown)
            {
                if (isDown && down.Add(key))
                {
                    EventRaiser.Raise(yoyp, key);
                }
                else if (!isDown && down.Remove(key))
                {
                    EventRaiser.Raise(yoyq, key);
                }
            }
        }
    }
}
