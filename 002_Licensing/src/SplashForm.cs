using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// The splash screen that Startup shows while the main window is built: a borderless window in
    /// the middle of the screen with the product's icon. The main window fades it out once the
    /// first project is loaded; Startup closes it when the program ends.
    /// </summary>
    internal sealed class SplashForm : Form
    {
        private const int FadeSteps = 10;
        private const int FadeStepMilliseconds = 30;

        public SplashForm(Icon productIcon)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = SystemColors.Window;
            ClientSize = new Size(320, 200);
            if (productIcon != null)
            {
                Icon = productIcon;
                BackgroundImage = new Icon(productIcon, 128, 128).ToBitmap();
                BackgroundImageLayout = ImageLayout.Center;
            }
        }

        /// <summary>
        /// Lowers the opacity step by step, then hides the window.
        /// </summary>
        public void FadeOut()
        {
            for (int step = FadeSteps - 1; step > 0; step--)
            {
                Opacity = (double)step / FadeSteps;
                Application.DoEvents();
                Thread.Sleep(FadeStepMilliseconds);
            }
            Hide();
        }
    }
}
