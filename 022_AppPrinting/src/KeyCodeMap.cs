/*
 * Translates Windows Forms key values into the application's KeyCode values wrapped in Optional,
 * so callers can tell a supported key from any other. The table is filled once in the static
 * constructor and afterwards only read, and unlisted keys yield None instead of failing.
 */
using s4dtg;
using Geometry;
using S4.Core;
using System.Windows.Forms;

namespace App.Printing
{
    static class KeyCodeMap
    {
        /// <summary>
        /// The lookup goes through the defaulting dictionary, so a key with no entry returns
        /// Optional None rather than throwing.
        /// </summary>
        public static Optional<KeyCode> GetKeyPart(Keys key)
        {
            return keyParts[key];
        }

        /// <summary>
        /// Holds exactly the digits, the letters, three modifier keys and Space, and is not changed
        /// after the static constructor fills it.
        /// </summary>
        private static readonly DefaultingDictionary<Keys, Optional<KeyCode>> keyParts;

        static KeyCodeMap()
        {
            var dict = new DefaultingDictionary<Keys, Optional<KeyCode>>();
            // Keys.D0 to D9 are the top-row digit keys; the numeric keypad keys are separate Keys
            // values and have no entry here.
            dict.AddEntry(Keys.D0, Optional<KeyCode>.Some(KeyCode.D0));
            dict.AddEntry(Keys.D1, Optional<KeyCode>.Some(KeyCode.D1));
            dict.AddEntry(Keys.D2, Optional<KeyCode>.Some(KeyCode.D2));
            dict.AddEntry(Keys.D3, Optional<KeyCode>.Some(KeyCode.D3));
            dict.AddEntry(Keys.D4, Optional<KeyCode>.Some(KeyCode.D4));
            dict.AddEntry(Keys.D5, Optional<KeyCode>.Some(KeyCode.D5));
            dict.AddEntry(Keys.D6, Optional<KeyCode>.Some(KeyCode.D6));
            dict.AddEntry(Keys.D7, Optional<KeyCode>.Some(KeyCode.D7));
            dict.AddEntry(Keys.D8, Optional<KeyCode>.Some(KeyCode.D8));
            dict.AddEntry(Keys.D9, Optional<KeyCode>.Some(KeyCode.D9));
            dict.AddEntry(Keys.A, Optional<KeyCode>.Some(KeyCode.A));
            dict.AddEntry(Keys.B, Optional<KeyCode>.Some(KeyCode.B));
            dict.AddEntry(Keys.C, Optional<KeyCode>.Some(KeyCode.C));
            dict.AddEntry(Keys.D, Optional<KeyCode>.Some(KeyCode.D));
            dict.AddEntry(Keys.E, Optional<KeyCode>.Some(KeyCode.E));
            dict.AddEntry(Keys.F, Optional<KeyCode>.Some(KeyCode.F));
            dict.AddEntry(Keys.G, Optional<KeyCode>.Some(KeyCode.G));
            dict.AddEntry(Keys.H, Optional<KeyCode>.Some(KeyCode.H));
            dict.AddEntry(Keys.I, Optional<KeyCode>.Some(KeyCode.I));
            dict.AddEntry(Keys.J, Optional<KeyCode>.Some(KeyCode.J));
            dict.AddEntry(Keys.K, Optional<KeyCode>.Some(KeyCode.K));
            dict.AddEntry(Keys.L, Optional<KeyCode>.Some(KeyCode.L));
            dict.AddEntry(Keys.M, Optional<KeyCode>.Some(KeyCode.M));
            dict.AddEntry(Keys.N, Optional<KeyCode>.Some(KeyCode.N));
            dict.AddEntry(Keys.O, Optional<KeyCode>.Some(KeyCode.O));
            dict.AddEntry(Keys.P, Optional<KeyCode>.Some(KeyCode.P));
            dict.AddEntry(Keys.Q, Optional<KeyCode>.Some(KeyCode.Q));
            dict.AddEntry(Keys.R, Optional<KeyCode>.Some(KeyCode.R));
            dict.AddEntry(Keys.S, Optional<KeyCode>.Some(KeyCode.S));
            dict.AddEntry(Keys.T, Optional<KeyCode>.Some(KeyCode.T));
            dict.AddEntry(Keys.U, Optional<KeyCode>.Some(KeyCode.U));
            dict.AddEntry(Keys.V, Optional<KeyCode>.Some(KeyCode.V));
            dict.AddEntry(Keys.W, Optional<KeyCode>.Some(KeyCode.W));
            dict.AddEntry(Keys.X, Optional<KeyCode>.Some(KeyCode.X));
            dict.AddEntry(Keys.Y, Optional<KeyCode>.Some(KeyCode.Y));
            dict.AddEntry(Keys.Z, Optional<KeyCode>.Some(KeyCode.Z));
            // Keys.Menu is the Alt key, and ControlKey and ShiftKey are key codes rather than the
            // Control and Shift modifier flags, so only these exact values match.
            dict.AddEntry(Keys.Menu, Optional<KeyCode>.Some(KeyCode.Alt));
            dict.AddEntry(Keys.ControlKey, Optional<KeyCode>.Some(KeyCode.Control));
            dict.AddEntry(Keys.ShiftKey, Optional<KeyCode>.Some(KeyCode.Shift));
            dict.AddEntry(Keys.Space, Optional<KeyCode>.Some(KeyCode.Space));
            // The default is attached last, after every entry has been added, and the result is
            // stored in the static field that GetKeyPart reads.
            keyParts = dict.WithDefault(Optional<KeyCode>.None());
        }
    }
}
