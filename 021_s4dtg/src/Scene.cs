/*
 * Declares descriptors, resolvers and the canvas contract. A caller takes an IResolver from
 * IResolverProvider and passes each descriptor to Resolve to get an fwoi. The canvas carries
 * settable view state, including offset, index, layer, zoom, rotation, tool, depth and bounds. It
 * raises Changed and accepts operations, items, origins and a scene to bind.
 */
using S4.Core;
using s4dti;
using Geometry;
using System.Collections.Generic;

namespace s4dtg
{
    public interface IDescriptor
    {
        string Title { get; }
        cjmn Bounds { get; }
        /// <summary>
        /// This uses the pointer-shape enumeration, where None is the descriptor's plain state.
        /// </summary>
        CursorType Status { get; }
        bool IsReady { get; }
        bool IsEnabled { get; }
        keju Location { get; }
        double Scale { get; }
        RenderLayer Layer { get; }
        bool IsLocked { get; }
        int Priority { get; }

        IDescriptor Clone();
    }

    public interface IResolver
    {
        fwoi Resolve(IDescriptor descriptor);
    }

    public interface IResolverProvider
    {
        IResolver GetResolver();
    }

    public interface ICanvas
    {
        bool IsRunning { get; set; }
        IEnumerable<int> Indices { get; }
        void Select(int index);
        void Deselect(int index);
        fwoh Output { get; }
        RayVector Offset { get; set; }
        IndexTuple Index { get; set; }
        RenderLayer Layer { get; set; }
        /// <summary>
        /// MinZoom and MaxZoom are read-only, and nothing in this interface makes a Zoom setter
        /// stay between them.
        /// </summary>
        double Zoom { get; set; }
        double Rotation { get; set; }
        Tool Mode { get; set; }
        double MinZoom { get; }
        double MaxZoom { get; }
        event System.Action Changed;
        bool IsDirty { get; set; }
        int Depth { get; set; }
        fwps Viewport { get; }
        cjmn Bounds { get; set; }
        bool IsVisible { get; set; }
        bool IsSelected { get; set; }
        void Apply(Operation operation);
        void Attach(IEnumerable<IItem> items);
        void Insert(IEnumerable<kejb> origins);
        /// <summary>
        /// The result is a plain object, so callers must know its runtime type to use it.
        /// </summary>
        object Snapshot();
        void Bind(IScene scene);
        void Place(kejb origin);
    }
}
