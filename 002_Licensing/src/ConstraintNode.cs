/*
 * Places a grid node in the plane of teamData.Location at the projected origin of a ground body,
 * and starts it with one move tool. The constructor builds a MoveDragMode around the node's bounds
 * and collaborators, computes the first offset, then subscribes UpdateLocation to both
 * ground.Body.Changed and teamData.Moved. A change to either the body or the plane therefore
 * re-projects the offset and raises Changed. The seven events each keep their delegate chain in a
 * private field behind lock-free add and remove accessors.
 */
using S4.Core;
using Point3D = S4.Core.Point3D;
using s4dtd;
using Geometry;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Licensing {
    internal class ConstraintNode : IGridNode
    {
        private readonly IPositionable teamData;
        /// <summary>
        /// Copied from eqData.Dimension10 once in the constructor, so later changes to eqData are
        /// not reflected in Level.
        /// </summary>
        private readonly int level;
        /// <summary>
        /// Its Frame.Offset is the node's position in plane coordinates, written by UpdateLocation;
        /// the same bounds object is handed to MoveDragMode in the constructor.
        /// </summary>
        private readonly LayoutEngine bounds = new LayoutEngine();
        private readonly IExecutableNode ground;
        private readonly List<ICellBehavior> tools = new List<ICellBehavior>();
        private readonly List<IGridNode> children = new List<IGridNode>();
        /// <summary>
        /// Created once per node, so Id stays the same for the node's whole lifetime.
        /// </summary>
        private readonly ObjectId attributes = new ObjectId();
        /// <summary>
        /// The backing fields are named differently from their events: childrenChanged backs
        /// ChildrenAdded, toolsChanged backs ChildrenRemoved, invalidated backs Changed,
        /// toolsUpdated backs ToolsChanged, activated backs EnabledChanged, deactivated backs
        /// LevelChanged and changed backs Updated.
        /// </summary>
        private Action<IGridNode, ICollection<IGridNode>> childrenChanged;
        private Action<IGridNode, ICollection<IGridNode>> toolsChanged;
        private Action<IGridNode> invalidated;
        private Action<IGridNode> toolsUpdated;
        private Action<IGridNode> activated;
        private Action<IGridNode> deactivated;
        private Action<IGridNode> changed;

        /// <summary>
        /// Order matters: the tool is created first, and UpdateLocation runs before the two
        /// subscriptions, so Layout.Frame.Offset is already valid when the constructor returns. At
        /// that point invalidated is still null, because no caller can have subscribed to Changed
        /// yet.
        /// </summary>
        internal ConstraintNode(IExecutableNode ground, IPositionable teamData, IIntMap eqData, IRefreshable2 state, IGridContext parent, IRelationManager currentCoordinateSystem, IHitTester currentLocationSystem, IObservableSeries<IGroupNode2> circuitNamePrefix, IValueHolder3 brightness, IProfileHolder worldSpace) {
            level = eqData.Dimension10;
            this.ground = ground;
            this.teamData = teamData;
            tools.Add(new MoveDragMode(bounds, this.ground, this.teamData, state, parent, currentCoordinateSystem, currentLocationSystem, circuitNamePrefix, brightness, worldSpace));
            UpdateLocation();
            // Both sources feed the same handler, because the offset depends on the body's
            // transform and on the plane alike.
            this.ground.Body.Changed += UpdateLocation;
            this.teamData.Moved += UpdateLocation;
        }

        public ObjectId Id => attributes;


        public int Level => level;

        /// <summary>
        /// Fixed at true.
        /// </summary>
        public bool IsEnabled => true;

        public LayoutEngine Layout => bounds;

        /// <summary>
        /// Children
        /// </summary>
        public ICollection<IGridNode> Children => children;

        /// <summary>
        /// Exposes the list itself rather than a copy, so callers see the constructor's
        /// MoveDragMode and any later change to the list.
        /// </summary>
        public ICollection<ICellBehavior> Tools => tools;

        /// <summary>
        /// Lock-free subscribe: read the current chain, build a new one with Delegate.Combine, and
        /// publish it with Interlocked.CompareExchange only if the field still holds the chain that
        /// was read. If another thread changed the field in between, CompareExchange returns that
        /// newer chain and the loop retries from it, so no concurrent subscription is lost.
        /// </summary>
        public event Action<IGridNode, ICollection<IGridNode>> ChildrenAdded {
            add {
                Action<IGridNode, ICollection<IGridNode>> initialValue = childrenChanged;
                Action<IGridNode, ICollection<IGridNode>> newValue;
                Action<IGridNode, ICollection<IGridNode>> comparand;
                do {
                    comparand = initialValue;
                    newValue = (Action<IGridNode, ICollection<IGridNode>>)Delegate.Combine(comparand, value);
                    // The (object) cast in the loop test compares references rather than delegate
                    // equality, so the loop ends only when this exact chain was the one replaced.
                    initialValue = Interlocked.CompareExchange(ref childrenChanged, newValue, comparand);
                } while ((object)initialValue != comparand);
            }
            // Unsubscribe uses the same retry loop with Delegate.Remove, which drops the last
            // matching occurrence of value. Removing a handler that is not subscribed leaves the
            // chain unchanged, and the loop still exits after one uncontested pass.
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

        /// <summary>
        /// Same accessor pattern as ChildrenAdded, storing into toolsChanged.
        /// </summary>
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

        /// <summary>
        /// Raised by UpdateLocation through the invalidated field each time the offset is
        /// recomputed.
        /// </summary>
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

        /// <summary>
        /// Same accessor pattern, over toolsUpdated.
        /// </summary>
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
        /// Recomputes the node's plane position. The origin is passed through ground.Body.Inverse,
        /// projected with teamData.Location.ProjectToPlane and stored as the frame offset, and then
        /// Changed subscribers receive this node.
        /// </summary>
        private void UpdateLocation() {
            Point3D location = ground.Body.Inverse(Point3D.Zero());
            Point2D locationGround = teamData.Location.ProjectToPlane(location);
            bounds.Frame.Offset = locationGround;
            // Raised only after the offset is written, so handlers read the new position.
            EventRaiser.Raise<IGridNode>(invalidated, this);
        }
    }
}
