using s4dtg;
using Geometry;
using S4.Core;
using System.Windows.Forms;

namespace App.Printing
{
    /// <summary>
    /// Static lookup from Windows Forms keys to toolkit key parts, built once in the static
    /// constructor.
    /// </summary>
    static class KeyCodeMap
    {
        public static Optional<ephn> GetKeyPart(Keys key)
        {
            return keyParts[key];
        }

        /// <summary>
        /// Keys not registered below resolve to the fallback supplied at the end of construction.
        /// </summary>
        private static readonly DefaultingDictionary<Keys, Optional<ephn>> keyParts;

        static KeyCodeMap()
        {
            var dict = new DefaultingDictionary<Keys, Optional<ephn>>();
            dict.AddEntry(Keys.D0, Optional<ephn>.Some(ephn.D0));
            dict.AddEntry(Keys.D1, Optional<ephn>.Some(ephn.D1));
            dict.AddEntry(Keys.D2, Optional<ephn>.Some(ephn.D2));
            dict.AddEntry(Keys.D3, Optional<ephn>.Some(ephn.D3));
            dict.AddEntry(Keys.D4, Optional<ephn>.Some(ephn.D4));
            dict.AddEntry(Keys.D5, Optional<ephn>.Some(ephn.D5));
            dict.AddEntry(Keys.D6, Optional<ephn>.Some(ephn.D6));
            dict.AddEntry(Keys.D7, Optional<ephn>.Some(ephn.D7));
            dict.AddEntry(Keys.D8, Optional<ephn>.Some(ephn.D8));
            dict.AddEntry(Keys.D9, Optional<ephn>.Some(ephn.D9));
            dict.AddEntry(Keys.A, Optional<ephn>.Some(ephn.A));
            dict.AddEntry(Keys.B, Optional<ephn>.Some(ephn.B));
            dict.AddEntry(Keys.C, Optional<ephn>.Some(ephn.C));
            dict.AddEntry(Keys.D, Optional<ephn>.Some(ephn.D));
            dict.AddEntry(Keys.E, Optional<ephn>.Some(ephn.E));
            dict.AddEntry(Keys.F, Optional<ephn>.Some(ephn.F));
            dict.AddEntry(Keys.G, Optional<ephn>.Some(ephn.G));
            dict.AddEntry(Keys.H, Optional<ephn>.Some(ephn.H));
            dict.AddEntry(Keys.I, Optional<ephn>.Some(ephn.I));
            dict.AddEntry(Keys.J, Optional<ephn>.Some(ephn.J));
            dict.AddEntry(Keys.K, Optional<ephn>.Some(ephn.K));
            dict.AddEntry(Keys.L, Optional<ephn>.Some(ephn.L));
            dict.AddEntry(Keys.M, Optional<ephn>.Some(ephn.M));
            dict.AddEntry(Keys.N, Optional<ephn>.Some(ephn.N));
            dict.AddEntry(Keys.O, Optional<ephn>.Some(ephn.O));
            dict.AddEntry(Keys.P, Optional<ephn>.Some(ephn.P));
            dict.AddEntry(Keys.Q, Optional<ephn>.Some(ephn.Q));
            dict.AddEntry(Keys.R, Optional<ephn>.Some(ephn.R));
            dict.AddEntry(Keys.S, Optional<ephn>.Some(ephn.S));
            dict.AddEntry(Keys.T, Optional<ephn>.Some(ephn.T));
            dict.AddEntry(Keys.U, Optional<ephn>.Some(ephn.U));
            dict.AddEntry(Keys.V, Optional<ephn>.Some(ephn.V));
            dict.AddEntry(Keys.W, Optional<ephn>.Some(ephn.W));
            dict.AddEntry(Keys.X, Optional<ephn>.Some(ephn.X));
            dict.AddEntry(Keys.Y, Optional<ephn>.Some(ephn.Y));
            dict.AddEntry(Keys.Z, Optional<ephn>.Some(ephn.Z));
            // Windows Forms names the Alt key Menu; the generic ControlKey and ShiftKey values are
            // mapped, not the left or right variants.
            dict.AddEntry(Keys.Menu, Optional<ephn>.Some(ephn.Alt));
            dict.AddEntry(Keys.ControlKey, Optional<ephn>.Some(ephn.Control));
            dict.AddEntry(Keys.ShiftKey, Optional<ephn>.Some(ephn.Shift));
            dict.AddEntry(Keys.Space, Optional<ephn>.Some(ephn.Space));
            // Supplies the fallback returned for any unmapped key; this must stay the last step,
            // as its result becomes the stored table.
            keyParts = dict.WithDefault(Optional<ephn>.None());
        }
    }
}
