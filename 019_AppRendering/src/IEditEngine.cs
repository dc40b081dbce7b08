/*
 * Contract of the edit graph: register and unregister node trees, report unregistered nodes, set
 * the scale used for hit tests, pick a target at a point and map points into a node's local
 * coordinates.
 */
namespace s4dtd
{
    #region Using Directives

    using S4.Core;
    using System;
    using System.Collections.Generic;

    #endregion

    internal interface IEditEngine
    {
        void AddTree(IGridNode node);

        void RemoveTree(ObjectId id);

        #region Events

        event Action<ObjectId> ObjectChanged;

        #endregion

        void SetScale(Double scaleX, Double scaleY);

        Tuple<IGridNode, ICellBehavior> PickAt(SortedSet<Int32> depths, Boolean allDepths, Point2D position);

        Point2D ToLocal(ObjectId id, Point2D point);
    }
}
