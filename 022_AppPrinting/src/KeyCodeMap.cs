using s4dtg;
using s4ut;
using s4co;
using System.Windows.Forms;

namespace App.Printing
{
    /// <summary>
    /// Static lookup from Windows Forms keys to toolkit key parts, built once in the static
    /// constructor.
    /// </summary>
    static class KeyCodeMap
    {
        public static wvpv<ephn> GetKeyPart(Keys key)
        {
            return keyParts.get_vehi(key);
        }

        /// <summary>
        /// Keys not registered below resolve to the fallback supplied at the end of construction.
        /// </summary>
        private static readonly wvps<Keys, wvpv<ephn>> keyParts;

        static KeyCodeMap()
        {
            var dict = new wvps<Keys, wvpv<ephn>>();
            dict.nyfz(Keys.D0, wvpu.sibz(ephn.D0));
            dict.nyfz(Keys.D1, wvpu.sibz(ephn.D1));
            dict.nyfz(Keys.D2, wvpu.sibz(ephn.D2));
            dict.nyfz(Keys.D3, wvpu.sibz(ephn.D3));
            dict.nyfz(Keys.D4, wvpu.sibz(ephn.D4));
            dict.nyfz(Keys.D5, wvpu.sibz(ephn.D5));
            dict.nyfz(Keys.D6, wvpu.sibz(ephn.D6));
            dict.nyfz(Keys.D7, wvpu.sibz(ephn.D7));
            dict.nyfz(Keys.D8, wvpu.sibz(ephn.D8));
            dict.nyfz(Keys.D9, wvpu.sibz(ephn.D9));
            dict.nyfz(Keys.A, wvpu.sibz(ephn.A));
            dict.nyfz(Keys.B, wvpu.sibz(ephn.B));
            dict.nyfz(Keys.C, wvpu.sibz(ephn.C));
            dict.nyfz(Keys.D, wvpu.sibz(ephn.D));
            dict.nyfz(Keys.E, wvpu.sibz(ephn.E));
            dict.nyfz(Keys.F, wvpu.sibz(ephn.F));
            dict.nyfz(Keys.G, wvpu.sibz(ephn.G));
            dict.nyfz(Keys.H, wvpu.sibz(ephn.H));
            dict.nyfz(Keys.I, wvpu.sibz(ephn.I));
            dict.nyfz(Keys.J, wvpu.sibz(ephn.J));
            dict.nyfz(Keys.K, wvpu.sibz(ephn.K));
            dict.nyfz(Keys.L, wvpu.sibz(ephn.L));
            dict.nyfz(Keys.M, wvpu.sibz(ephn.M));
            dict.nyfz(Keys.N, wvpu.sibz(ephn.N));
            dict.nyfz(Keys.O, wvpu.sibz(ephn.O));
            dict.nyfz(Keys.P, wvpu.sibz(ephn.P));
            dict.nyfz(Keys.Q, wvpu.sibz(ephn.Q));
            dict.nyfz(Keys.R, wvpu.sibz(ephn.R));
            dict.nyfz(Keys.S, wvpu.sibz(ephn.S));
            dict.nyfz(Keys.T, wvpu.sibz(ephn.T));
            dict.nyfz(Keys.U, wvpu.sibz(ephn.U));
            dict.nyfz(Keys.V, wvpu.sibz(ephn.V));
            dict.nyfz(Keys.W, wvpu.sibz(ephn.W));
            dict.nyfz(Keys.X, wvpu.sibz(ephn.X));
            dict.nyfz(Keys.Y, wvpu.sibz(ephn.Y));
            dict.nyfz(Keys.Z, wvpu.sibz(ephn.Z));
            // Windows Forms names the Alt key Menu; the generic ControlKey and ShiftKey values are
            // mapped, not the left or right variants.
            dict.nyfz(Keys.Menu, wvpu.sibz(ephn.Alt));
            dict.nyfz(Keys.ControlKey, wvpu.sibz(ephn.Control));
            dict.nyfz(Keys.ShiftKey, wvpu.sibz(ephn.Shift));
            dict.nyfz(Keys.Space, wvpu.sibz(ephn.Space));
            // Supplies the fallback returned for any unmapped key; this must stay the last step,
            // as its result becomes the stored table.
            keyParts = dict.nyfz(wvpu.sibz<ephn>(""));
        }
    }
}
