/*
 * Loads nine receiver paints from the current theme once, when the type is first initialized.
 * GetReceiverColor then picks one by index and lowers its alpha for child or disabled receivers.
 */
using System.Drawing;

namespace Licensing
{
    internal class SeriesPenFactory
    {
        private static readonly s4dti.IPaint[] receiverColors;

        static SeriesPenFactory()
        {
            receiverColors = new s4dti.IPaint[9];
            for (int i = 0; i < 9; i++)
                receiverColors[i] = ThemeManager.CurrentTheme.GetColor("Receiver_BackgroundColor_" + (i + 1).ToString("D"));
        }

        public static Color GetReceiverColor(int i, bool enabled, bool hidden, bool child)
        {
            if (hidden)
                return Color.Transparent;

            // Set base color
            Color color = receiverColors[(i + 8) % 9].Color;

            if (child && enabled)
                return Color.FromArgb(160, color);
            if (child && !enabled)
                return Color.FromArgb(120, color);
            if (!enabled)
                return Color.FromArgb(215, color);
            return color;
        }
    }
}
