/*
 * Keeps a grid node anchored at a document's projected origin and gives it one drag tool whose box
 * encloses every cell endpoint of the document's frames. UpdateLocation moves Layout.Frame.Offset
 * when teamData moves or the document's position changes. UpdateTools rebuilds the DragTool with a
 * fresh bounding box on orientation changes, frame additions and removals, and any frame body
 * change. Both run once in the constructor before anything is subscribed. Dispose detaches the
 * handlers still attached, so it must be called when the session is dropped; otherwise the
 * document keeps calling into it.
 */
using S4.Core;
using Point3D = S4.Core.Point3D;
using s4dtd;
using Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using s4dtg;

namespace Licensing {
    internal class SnapSession : ISession2, IGridNode, IDisposable {
        /// <summary>
        /// Frame.Offset holds the projected document origin; the DragTool receives this same
        /// object, and its box is expressed relative to this offset.
        /// </summary>
        private readonly LayoutEngine bounds = new LayoutEngine();
        private readonly List<ICellBehavior> tools = new List<ICellBehavior>();
        private readonly ObjectId attributes = new ObjectId();
        private readonly IPanelModel document;
        private readonly IPositionable teamData;
        /// <summary>
        /// Kept as a reference and read on every Level access.
        /// </summary>
        private readonly IIntMap eqData;
        private readonly IProfileHolder worldSpace;
        private readonly IRefreshable2 state;
        /// <summary>
        /// Backing delegates with mismatched names: childrenChanged backs ChildrenAdded,
        /// toolsChanged ChildrenRemoved, invalidated Changed, toolsUpdated ToolsChanged, activated
        /// EnabledChanged, deactivated LevelChanged and changed Updated.
        /// </summary>
        private Action<IGridNode, ICollection<IGridNode>> childrenChanged;
        private Action<IGridNode, ICollection<IGridNode>> toolsChanged;
        private Action<IGridNode> invalidated;
        private Action<IGridNode> toolsUpdated;
        private Action<IGridNode> activated;
        private Action<IGridNode> deactivated;
        private Action<IGridNode> changed;

        /// <summary>
        /// UpdateLocation and UpdateTools run before any subscription, so the offset and the tool
        /// are ready at once. Frames already in the document get their Body.Changed hooked here;
        /// frames added later are hooked by OnFramesAdded.
        /// </summary>
        public SnapSession(IPanelModel document, IPositionable teamData, IRefreshable2 state, IIntMap eqData, IProfileHolder worldSpace) {
            this.eqData = eqData;
            this.worldSpace = worldSpace;
            this.document = document;
            this.teamData = teamData;
            this.state = state;
            UpdateLocation();
            UpdateTools();
            this.teamData.Moved += UpdateLocation;
            // Orientation changes rebuild the tool and its box, but position changes only move the
            // offset. ComputeBoundingBox subtracts the projected origin, so the box is relative to
            // the offset, and a position change alone, such as DragTool moving the origin, does
            // not replace the tool.
            this.document.Layout.Orientation.Changed += UpdateTools;
            this.document.Layout.Position.Changed += UpdateLocation;
            this.document.FramesAdded += OnFramesAdded;
            this.document.FramesRemoved += OnFramesRemoved;
            foreach (IFrameSource module in this.document.Frames) {
                module.Body.Changed += UpdateTools;
            }
        }

        /// <summary>
        /// Builds a new empty list on each call, so the session reports no children and anything
        /// added to the returned list is dropped.
        /// </summary>
        public ICollection<IGridNode> Children => new List<IGridNode>();

        public LayoutEngine Layout => bounds;

        public ICollection<ICellBehavior> Tools => tools;

        public bool IsEnabled => true;

        public ObjectId Id => attributes;

        /// <summary>
        /// Read live from eqData on each call rather than stored.
        /// </summary>
        public int Level => eqData.Dimension10;

        /// <summary>
        /// Lock-free subscribe: the chain is combined and published with
        /// Interlocked.CompareExchange, retrying from the newer chain whenever another thread
        /// changed the field first.
        /// </summary>
        public event Action<IGridNode, ICollection<IGridNode>> ChildrenAdded {
            add {
                Action<IGridNode, ICollection<IGridNode>> initialValue = childrenChanged;
                Action<IGridNode, ICollection<IGridNode>> newValue;
                Action<IGridNode, ICollection<IGridNode>> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode, ICollection<IGridNode>>)Delegate.Combine(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref childrenChanged, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
            // Lock-free unsubscribe with the same retry loop, using Delegate.Remove.
            remove {
                Action<IGridNode, ICollection<IGridNode>> initialValue = childrenChanged;
                Action<IGridNode, ICollection<IGridNode>> newValue;
                Action<IGridNode, ICollection<IGridNode>> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode, ICollection<IGridNode>>)Delegate.Remove(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref childrenChanged, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
        }

        public event Action<IGridNode, ICollection<IGridNode>> ChildrenRemoved {
            add {
                Action<IGridNode, ICollection<IGridNode>> initialValue = toolsChanged;
                Action<IGridNode, ICollection<IGridNode>> newValue;
                Action<IGridNode, ICollection<IGridNode>> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode, ICollection<IGridNode>>)Delegate.Combine(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref toolsChanged, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
            remove {
                Action<IGridNode, ICollection<IGridNode>> initialValue = toolsChanged;
                Action<IGridNode, ICollection<IGridNode>> newValue;
                Action<IGridNode, ICollection<IGridNode>> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode, ICollection<IGridNode>>)Delegate.Remove(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref toolsChanged, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
        }

        public event Action<IGridNode> Changed {
            add {
                Action<IGridNode> initialValue = invalidated;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Combine(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref invalidated, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
            remove {
                Action<IGridNode> initialValue = invalidated;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Remove(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref invalidated, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
        }

        public event Action<IGridNode> ToolsChanged {
            add {
                Action<IGridNode> initialValue = toolsUpdated;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Combine(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref toolsUpdated, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
            remove {
                Action<IGridNode> initialValue = toolsUpdated;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Remove(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref toolsUpdated, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
        }

        public event Action<IGridNode> EnabledChanged {
            add {
                Action<IGridNode> initialValue = activated;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Combine(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref activated, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
            remove {
                Action<IGridNode> initialValue = activated;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Remove(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref activated, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
        }

        public event Action<IGridNode> LevelChanged {
            add {
                Action<IGridNode> initialValue = deactivated;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Combine(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref deactivated, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
            remove {
                Action<IGridNode> initialValue = deactivated;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Remove(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref deactivated, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
        }

        public event Action<IGridNode> Updated {
            add {
                Action<IGridNode> initialValue = changed;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Combine(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref changed, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
            remove {
                Action<IGridNode> initialValue = changed;
                Action<IGridNode> newValue;
                Action<IGridNode> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode>)Delegate.Remove(comparand, value);
                    initialValue = Interlocked.CompareExchange(ref changed, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
        }

        /// <summary>
        /// Unhooks the handlers the constructor attached. Only frames still in document.Frames are
        /// unhooked here, because OnFramesRemoved has already unhooked the frames that left.
        /// </summary>
        public void Dispose() {
            document.Layout.Orientation.Changed -= UpdateTools;
            teamData.Moved -= UpdateLocation;
            document.FramesAdded -= OnFramesAdded;
            document.FramesRemoved -= OnFramesRemoved;
            document.Layout.Position.Changed -= UpdateLocation;
            foreach (IFrameSource module in document.Frames) {
                module.Body.Changed -= UpdateTools;
            }
        }

        /// <summary>
        /// Uses the same reference point as ComputeBoundingBox: document.Layout.Inverse of the
        /// origin, projected onto teamData's plane, becomes the offset, and then Changed fires with
        /// this session.
        /// </summary>
        private void UpdateLocation() {
            Point3D location = document.Layout.Inverse(Point3D.Zero());
            Point2D locationGround = teamData.Location.ProjectToPlane(location);
            bounds.Frame.Offset = locationGround;
            EventRaiser.Raise<IGridNode>(invalidated, this);
        }

        /// <summary>
        /// Handlers are detached before the rebuild, so the removed frames no longer trigger tool
        /// updates, and the box is recomputed from the remaining frames.
        /// </summary>
        private void OnFramesRemoved(IEnumerable<IFrameSource> removedModules) {
            foreach (IFrameSource module in removedModules) {
                module.Body.Changed -= UpdateTools;
            }
            UpdateTools();
        }

        /// <summary>
        /// New frames are hooked first, and then the box is rebuilt so that it includes their
        /// cells.
        /// </summary>
        private void OnFramesAdded(IEnumerable<IFrameSource> addedModules) {
            foreach (IFrameSource module in addedModules) {
                module.Body.Changed += UpdateTools;
            }
            UpdateTools();
        }

        /// <summary>
        /// Replaces rather than updates the single tool: after Clear the list holds exactly one new
        /// DragTool built on the current box, and ToolsChanged subscribers are told to re-read
        /// Tools. State of the previous DragTool, such as an open drag, is not carried over.
        /// </summary>
        private void UpdateTools() {
            tools.Clear();
            tools.Add(new DragTool(bounds, ComputeBoundingBox(), document, teamData, state, worldSpace));
            EventRaiser.Raise<IGridNode>(toolsUpdated, this);
        }

        /// <summary>
        /// Each cell's Start and End go through the frame's Body.Inverse and then
        /// document.Layout.Inverse into one 3D space, are projected onto teamData's plane, and have
        /// the projected document origin subtracted. Example: the origin projects to (5, 3) and two
        /// endpoints to (7, 4) and (4, 6), giving relative points (2, 1) and (-1, 3) and a box from
        /// Min (-1, 1) to Max (2, 3).
        /// </summary>
        private BoundingBox ComputeBoundingBox() {
            List<Point3D> auralizationLocationLocal = new List<Point3D>();
            foreach (IFrameSource module in document.Frames) {
                foreach (Body auralizationModuleSource in module.Cells) {
                    auralizationLocationLocal.Add(module.Body.Inverse(auralizationModuleSource.Start));
                    auralizationLocationLocal.Add(module.Body.Inverse(auralizationModuleSource.End));
                }
            }

            List<Point2D> auralizationLocationGround = new List<Point2D>();
            foreach (Point3D location in auralizationLocationLocal) {
                Point3D location1 = document.Layout.Inverse(location);
                Point2D location1Ground = teamData.Location.ProjectToPlane(location1);
                // The same for every point, and equal to the offset that UpdateLocation stores,
                // which is what makes the box relative to Layout.Frame.Offset.
                Point2D location2Ground = teamData.Location.ProjectToPlane(document.Layout.Inverse(Point3D.Zero()));
                auralizationLocationGround.Add(location1Ground - location2Ground);
            }

            // With no frames or no cells, the box collapses to the single point (0, 0), which sits
            // at the offset itself.
            if (auralizationLocationGround.Count == 0) {
                return new BoundingBox(Point2D.Zero(), Point2D.Zero());
            }

            // Seeding with the first point avoids an empty starting range; visiting that point
            // again in the loop changes nothing.
            ViewBounds bbx = new ViewBounds(auralizationLocationGround.First(), auralizationLocationGround.First());
            foreach (Point2D element in auralizationLocationGround) {
                bbx.Update(element);
            }
            return new BoundingBox(bbx.Min, bbx.Max);
        }
    }
}
