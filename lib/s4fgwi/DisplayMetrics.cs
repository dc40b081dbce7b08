using System.Drawing;

namespace s4fgwi
{
    /// <summary>Reads the primary screen's resolution; layouts are made for 96 dpi.</summary>
    [System.ComponentModel.Composition.Export]
    public class DisplayMetrics : IDisplayMetrics
    {
        public float CurrentDpi
        {
            get
            {
                using (Graphics graphics = Graphics.FromHwnd(System.IntPtr.Zero))
                {
                    return graphics.DpiX;
                }
            }
        }

        public float DefaultDpi
        {
            get { return 96f; }
        }
    }
}
