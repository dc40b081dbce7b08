using System.Windows.Forms;

namespace Charting
{
    /// <summary>
    /// This is a class for doing a simple fader animation
    /// </summary>
    internal class FadeCurtainEffect : IChartListener
    {
        // we would need to initialize here... not needed
        public void Added(CurveItem fromTo) { }

        // stepping down the alpha, counting up relative to the steps
        public void Moved(CurveItem t, int cnt, int steps) { t.Alpha = 1 - ((double)cnt) / steps; }

        // setting up 0 alpha just for the sake
        public void End(CurveItem curtain) { curtain.Alpha = 0; }
    }
}
