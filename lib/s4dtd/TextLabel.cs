using S4.Core;
using s4dtg;
using s4dti;

namespace s4dtd
{
    /// <summary>
    /// A text of a scene node (002): what it says, where, in which paint, size, alignment and font.
    /// </summary>
    public class TextLabel : ILabel
    {
        public TextLabel(string text, Point2D position, IPaint color, double size, LabelPosition alignment, bool rotates, Justification font, bool bold, bool italic, int priority)
        {
            Text = text;
            Position = position;
            Color = color;
            Size = size;
            Alignment = alignment;
            Rotates = rotates;
            Font = font;
            Bold = bold;
            Italic = italic;
            Priority = priority;
        }

        public string Text { get; set; }

        public IPaint Color { get; set; }

        public Justification Font { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public Point2D Position { get; set; }

        public double Size { get; set; }

        public LabelPosition Alignment { get; set; }

        public bool Rotates { get; set; }

        public int Priority { get; set; }

        public ILabel Clone()
        {
            return new TextLabel(Text, Position, Color, Size, Alignment, Rotates, Font, Bold, Italic, Priority);
        }
    }
}
