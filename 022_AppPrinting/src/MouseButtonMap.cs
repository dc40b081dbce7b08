/*
 * Maps Windows Forms mouse buttons to the application's click button values. Left, Right and
 * Middle have entries, and any other value, such as None or the extra X buttons, maps to
 * EventClickMouseButton.None.
 */
using System;
using Geometry;
using s4dtg;
using Int = System.Int32;
using Highlighting;
using System.Windows.Forms;

namespace App.Printing
{
    static class MouseButtonMap
    {
        public static EventClickMouseButton MapButton(MouseButtons button)
        {
            return buttonMap[button];
        }

        static MouseButtonMap()
        {
            var dict = new DefaultingDictionary<MouseButtons, EventClickMouseButton>();
            dict.AddEntry(MouseButtons.Left, EventClickMouseButton.Left);
            dict.AddEntry(MouseButtons.Right, EventClickMouseButton.Right);
            dict.AddEntry(MouseButtons.Middle, EventClickMouseButton.Middle);
            buttonMap = dict.WithDefault(EventClickMouseButton.None);
        }

        private static readonly DefaultingDictionary<MouseButtons, EventClickMouseButton> buttonMap;
    }

}
