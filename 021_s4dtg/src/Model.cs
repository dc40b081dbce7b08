/*
 * Declares contracts for items being edited, the scene that holds editing settings, ray hit
 * results, a canvas builder and visuals with thumbnails. An item exposes its shape, four side
 * modes, lock and hidden flags, and collections of edges, cursors, trails, frozen paths,
 * descriptors, visuals and child items. It raises an event for each change. IBuilder is the step
 * that yields the ICanvas declared with the descriptor contracts.
 */
using S4.Core;
using s4dti;
using Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace s4dtg
{
    public interface IItem
    {
        kejb Origin { get; }

        int Id { get; }
        bool IsActive { get;  }
        ItemKind Kind { get; }
        s4dr.njki Material { get; }
        fwod Shape { get; }
        AxisMode LeftMode { get; }
        AxisMode RightMode { get; }
        AxisMode TopMode { get; }
        AxisMode BottomMode { get; }
        bool IsLocked { get; }
        /// <summary>
        /// Every collection member is read-only as a property, but ICollection itself allows adding
        /// and removing, so callers share the item's contents rather than a fixed view.
        /// </summary>
        ICollection<IEdge> Edges { get; }
        ICollection<ICursor> Cursors { get; }
        ICollection<ITrail> Trails { get; }
        ICollection<IFrozenPath> Paths { get; }
        ICollection<IDescriptor> Descriptors { get; }
        ICollection<IVisual> Visuals { get; }
        bool IsHidden { get; }
        ICollection<IItem> Children { get; }

        event Action<IItem> Selected;
        event Action<IItem> Deselected;
        event Action<IItem> Moved;
        event Action<IItem> Resized;
        event Action<IItem> Removed;

        /// <summary>
        /// Merge and split events pass a collection of items alongside the item that raised the
        /// event.
        /// </summary>
        event Action<IItem, ICollection<IItem>> Merged;
        event Action<IItem, ICollection<IItem>> Split;
    }

    public interface IScene
    {
        kejb Bounds { get; }

        void SetMode(EditMode mode);
        /// <summary>
        /// SetMode, SetStyle and SetFilter all take an EditMode, so one value can be applied to
        /// each setting separately.
        /// </summary>
        void SetStyle(EditMode mode);
        void SetFilter(EditMode mode);
        void Reset();
        void SetRange(keju start, keju end);
        void Commit();
        void SetPhase(Palette color);
        void SetStage(Palette color);
        /// <summary>
        /// This follows the Try pattern, so check the returned bool before using group.
        /// </summary>
        bool TryGetGroup(out IGroup group);
        void SetOrigin(kejb origin);
        void SetSize(double width, double height);
    }

    public interface IRayHit
    {
        double Distance { get; }
        double Weight { get; }
        int Count { get; }
        int Index { get; }
        bool IsActive { get; }
        /// <summary>
        /// Indices is exposed beside the single Count and Index values, so a hit can report several
        /// indices.
        /// </summary>
        IEnumerable<int> Indices { get; }
        fwoi Material { get; }
        RayVector Ray { get; }
        RenderLayer Layer { get; }
        Tool Tool { get; }
        cjmn Shape { get; }
        RenderLayer Category { get; }
    }

    public interface IBuilder
    {
        ICanvas Build();
    }

    public interface IVisual
    {
        Image Thumbnail { get; }
        double Width { get; }
        double Height { get; }
        keju Position { get; }
        RenderLayer Layer { get; }
        double Opacity { get; }
    }
}
