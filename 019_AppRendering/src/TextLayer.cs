/*
 * Describes a piece of text to draw: the string, a position, a color and size, a font typed as
 * ContentAlignment, bold, italic and underline flags, an alignment and an integer rotation. All
 * state sits behind plain get/set properties. The constructor rejects a null text or color, but
 * the setters accept anything. Clone rebuilds the layer through the constructor from the current
 * values, so it repeats those null checks.
 */
using Math2;
using Model;
using Themes;

namespace App.Rendering
{
    public class TextLayer : ITextLayer
    {
        private string text;
        private Vector position;
        private Color color;
        private double size;
        private ContentAlignment font;
        private bool bold;
        private TextAlignment alignment;
        private bool italic;
        private bool underline;
        private int rotation;

        public TextLayer(string text, Vector position, Color color, double size, ContentAlignment font, bool bold,
            TextAlignment alignment, bool italic, bool underline, int rotation)
        {
            // Null text or a null color throws ArgumentNullException, while an empty string is
            // accepted.
            Text = text ?? throw new System.ArgumentNullException();
            Color = color ?? throw new System.ArgumentNullException();
            // Size and rotation are stored without any range check.
            Position = position;
            Size = size;
            Font = font;
            Bold = bold;
            Alignment = alignment;
            Italic = italic;
            Underline = underline;
            Rotation = rotation;
        }

        public string Text
        {
            get { return text; }
            // The setter does not repeat the constructor's null check.
            set { text = value; }
        }

        public Vector Position
        {
            get { return position; }
            set { position = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public double Size
        {
            get { return size; }
            set { size = value; }
        }

        public ContentAlignment Font
        {
            get { return font; }
            set { font = value; }
        }

        public bool Bold
        {
            get { return bold; }
            set { bold = value; }
        }

        public TextAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public bool Italic
        {
            get { return italic; }
            set { italic = value; }
        }

        public bool Underline
        {
            get { return underline; }
            set { underline = value; }
        }

        public int Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public ITextLayer Clone()
        {
            // Because Clone goes through the constructor, a layer whose Text or Color was later
            // set to null throws ArgumentNullException here instead of producing a copy.
            return new TextLayer(Text, Position, Color, Size, Font, Bold, Alignment, Italic, Underline, Rotation);
        }
    }
}
