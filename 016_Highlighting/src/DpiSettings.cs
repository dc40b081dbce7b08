namespace Highlighting
{
    using System.Diagnostics;
    using System.Drawing;

    /// <summary>
    /// Class holding graphics settings such as DPI.
    /// </summary>
    public static class DpiSettings
    {
        private static float? screenBasedDpi;
        private static float userSetDpiX;
        private static bool userHasSetDpi;

        /// <summary>
        /// Gets the DPI for drawing.  
        /// </summary>
        public static float Dpi
        {
            get
            {
                // A value set through SetDpi always wins over the screen value, even if the screen
                // value was already cached.
                if (userHasSetDpi) 
                {
                    return userSetDpiX;
                }

                // The screen DPI is read once and cached for the process lifetime; later monitor
                // or scaling changes are not picked up.
                if (!screenBasedDpi.HasValue)
                {
                    screenBasedDpi = CalculateScreenBasedDpi();
                }

                return screenBasedDpi.Value;
            }
        }

        /// <summary>
        /// Calculates the screen based DPI for BRASATRA.
        /// </summary>
        /// <returns>The DPI value.</returns>
        private static float CalculateScreenBasedDpi()
        {
            // Reads the horizontal DPI of the main window's device context; the Graphics is
            // disposed right after.
            using (var handle = Graphics.FromHwnd(Process.GetCurrentProcess().MainWindowHandle))
            {
                return handle.DpiX;
            }
        }

        /// <summary>
        /// Sets the DPI for drawing by a user setting. 
        /// </summary>
        /// <param name="dpi">The DPI.</param>
        internal static void SetDpi(double dpi)
        {
            // Only the horizontal value is kept, and the double is narrowed to float.
            userHasSetDpi = true;
            userSetDpiX = (float)dpi;
        }
    }
}
