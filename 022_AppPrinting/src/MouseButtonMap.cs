using System;
using Geometry;
using s4dtg;
using Int = System.Int32;
using s4dr;
using System.Windows.Forms;

namespace App.Printing
{
    /// <summary>
    /// Maps Windows Forms mouse buttons to toolkit codes; any other value, including combined
    /// flags, yields None.
    /// </summary>
    static class MouseButtonMap
    {
        public static epho MapButton(MouseButtons button)
        {
            return buttonMap.get_vehi(button);
        }

        static MouseButtonMap()
        {
            var dict = new wvps<MouseButtons, epho>();
            dict.nyfz(MouseButtons.Left, epho.Left);
            dict.nyfz(MouseButtons.Right, epho.Right);
            dict.nyfz(MouseButtons.Middle, epho.Middle);
            // None is registered as the fallback for unmapped buttons.
            buttonMap = dict.nyfz(epho.None);
        }

        private static readonly wvps<MouseButtons, epho> buttonMap;
    }

}
