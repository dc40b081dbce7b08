using S4.Core;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// A text of a scene node (022 called it ephd): its anchor point, size, alignment to
    /// the anchor, font and the priority with which it stays shown where labels overlap; Clone() gives a copy.
    /// </summary>
    public interface ILabel
    {
        string Text { get; }

        IPaint Color { get; }

        Justification Font { get; }

        bool Bold { get; }

        bool Italic { get; }

        Point2D Position { get; }

        double Size { get; }

        LabelPosition Alignment { get; }

        /// <summary>Whether the text turns with its node.</summary>
        bool Rotates { get; }

        int Priority { get; }

        ILabel Clone();
    }
}
