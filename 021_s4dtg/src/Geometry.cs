/*
 * Declares the contract for a tree of named nodes and the enumerations that the item, scene, path
 * and canvas contracts use. These enumerations select operations, pointer shapes, item kinds, side
 * alignment, path shapes, layers, colours, edit modes, directions and tools.
 */
using S4.Core;
using System.Collections.Generic;

namespace s4dtg
{
    /// <summary>
    /// IsLeaf and Children are separate members, and nothing here links them, so each implementer
    /// decides what a leaf returns from Children.
    /// </summary>
    public interface INode
    {
        bool IsLeaf { get; }
        bool IsVisible { get; }
        string Name { get; }
        string Label { get; }
        ObjectId Origin { get; }

        ICollection<INode> Children { get; }

    }

    /// <summary>
    /// Thirty codes are passed to ICanvas.Apply. None has an explicit value, so they number 0 to 29
    /// in declaration order, and inserting a member shifts every later value.
    /// </summary>
    public enum Operation
    {
        Code00,
        Code01,
        Code02,
        Code03,
        Code04,
        Code05,
        Code06,
        Code07,
        Code08,
        Code09,
        Code10,
        Code11,
        Code12,
        Code13,
        Code14,
        Code15,
        Code16,
        Code17,
        Code18,
        Code19,
        Code20,
        Code21,
        Code22,
        Code23,
        Code24,
        Code25,
        Code26,
        Code27,
        Code28,
        Code29,
    }

    /// <summary>
    /// The pointer shape a tool asks for (IProfileHolder.ViewMode); None is a descriptor's plain state.
    /// </summary>
    public enum CursorType
    {
        /// <summary>
        /// None is the first member, so it is value 0 and is also what default(CursorType) yields.
        /// </summary>
        None,
        Default,
        Active,
        Hovered,
        Hand,
        OpenHand,
        ClosedHand,
        SizeAll,
        SizeNS,
        SizeWE,
        SizeNWSE,
        SizeNESW,
        Direction0,
        Direction45,
        Direction90,
        Direction135,
        Crystal,
        Snapping,
        NotAllowed,
    }

    public enum ItemKind
    {
        Primary,
        Secondary,
    }

    /// <summary>
    /// Gives the value of each of IItem's four side modes: left, right, top and bottom.
    /// </summary>
    public enum AxisMode
    {
        Start,
        Center,
        End,
    }

    public enum PathKind
    {
        Line,
        Arc,
        Curve,
        Spline,
    }

    /// <summary>
    /// Members number from Background at 0 to Hud at 8 in declaration order. Several interfaces
    /// expose this type, and IRayHit exposes it twice, as Layer and as Category.
    /// </summary>
    public enum RenderLayer
    {
        Background,
        Grid,
        Back,
        Middle,
        Front,
        Overlay,
        Top,
        Cursor,
        Hud,
    }

    /// <summary>
    /// Forty colours, numbered 0 to 39, are the only arguments IScene.SetPhase and IScene.SetStage
    /// take.
    /// </summary>
    public enum Palette
    {
        Color00,
        Color01,
        Color02,
        Color03,
        Color04,
        Color05,
        Color06,
        Color07,
        Color08,
        Color09,
        Color10,
        Color11,
        Color12,
        Color13,
        Color14,
        Color15,
        Color16,
        Color17,
        Color18,
        Color19,
        Color20,
        Color21,
        Color22,
        Color23,
        Color24,
        Color25,
        Color26,
        Color27,
        Color28,
        Color29,
        Color30,
        Color31,
        Color32,
        Color33,
        Color34,
        Color35,
        Color36,
        Color37,
        Color38,
        Color39,
    }

    /// <summary>
    /// IScene.SetMode, SetStyle and SetFilter all take this same type.
    /// </summary>
    public enum EditMode
    {
        Select,
        Move,
        Rotate,
        Scale,
        Draw,
        Erase,
    }

    public enum Direction
    {
        Forward,
        Backward,
    }

    /// <summary>
    /// Serves as both IRayHit.Tool and the settable ICanvas.Mode.
    /// </summary>
    public enum Tool
    {
        Pen,
        Eraser,
        Brush,
        Fill,
        Picker,
        Text,
        Shape,
        Zoom,
    }
}
