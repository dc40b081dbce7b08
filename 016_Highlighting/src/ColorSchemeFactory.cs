/*
 * Builds three-color ShadedColors brushes from a base color. Each variant picks an outline color
 * and a tertiary color. Outlines come from a damped inversion of each channel, and shaded brushes
 * take their tertiary color from per-style tables. Export lets MEF composition discover the
 * factory.
 */
namespace Highlighting
{
    using System.ComponentModel.Composition;
    using System.Drawing;

    [Export]
    public class ColorSchemeFactory : IHighlightFactory
    {
        public s4dgi.Brush CreateSolid(Color color)
        {
            // The tertiary is black with alpha 1, so it is almost fully transparent.
            return new ShadedColors(color, Color.Black, Color.FromArgb(1, 0, 0, 0));
        }

        public s4dgi.Brush CreateOutlined(Color color)
        {
            var outline = Color.FromArgb(255, Invert((int)color.R), Invert((int)color.G), Invert((int)color.B));
            return new ShadedColors(color, outline, Color.FromArgb(1, 0, 0, 0));
        }

        /// <summary>
        /// Maps a channel from 0..255 to roughly 229..0 and truncates toward zero: 0 gives 229
        /// (229.5 truncated), 128 gives 114, and 255 gives 0.
        /// </summary>
        private static int Invert(int value)
        {
            var fraction = value / 255.0;
            return (int)((1 - fraction) * 0.9 * 255);
        }

        public s4dgi.Brush CreatePlain(Color color)
        {
            // Halves each channel with integer division and forces full opacity: (200,100,50)
            // becomes (100,50,25). The result is used as both primary and secondary.
            var darker = Color.FromArgb(255, color.R / 2, color.G / 2, color.B / 2);
            return new ShadedColors(darker, darker, Color.FromArgb(1, 0, 0, 0));
        }

        public s4dgi.Brush CreateShaded(Color color, ShadeStyle style)
        {
            var outline = Color.FromArgb(255, Invert((int)color.R), Invert((int)color.G), Invert((int)color.B));

            // Indexing throws KeyNotFoundException for a style missing from either table.
            var divisor = this.divisorByStyle[style];
            var alpha = this.alphaByStyle[style];

            // Gray level is 255 divided by the style's divisor, truncated: Raised gives alpha 16
            // and 255/7 = 36, so (16,36,36,36).
            return new ShadedColors(color, outline, Color.FromArgb(alpha, 255 / divisor, 255 / divisor, 255 / divisor));
        }

        public s4dgi.Brush CreateTriColor(Color primary, Color secondary, Color tertiary, int alpha)
        {
            // Keeps only the RGB of the tertiary color. An alpha outside 0..255 makes
            // Color.FromArgb throw ArgumentException.
            return new ShadedColors(primary, secondary, Color.FromArgb(alpha, (int)tertiary.R, (int)tertiary.G, (int)tertiary.B));
        }

        readonly System.Collections.Generic.Dictionary<ShadeStyle, int> alphaByStyle = new System.Collections.Generic.Dictionary<ShadeStyle, int>() { { ShadeStyle.Flat, 8 }, { ShadeStyle.Raised, 16 }, { ShadeStyle.Sunken, 32 }, { ShadeStyle.Inset, 64 }, { ShadeStyle.Outset, 128 } };
        readonly System.Collections.Generic.Dictionary<ShadeStyle, int> divisorByStyle = new System.Collections.Generic.Dictionary<ShadeStyle, int>() { { ShadeStyle.Flat, 13 }, { ShadeStyle.Raised, 7 }, { ShadeStyle.Sunken, 3 }, { ShadeStyle.Inset, 2 }, { ShadeStyle.Outset, 1 } };
    }
}
