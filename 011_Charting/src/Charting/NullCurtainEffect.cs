namespace Charting
{
    /// <summary>
    /// Ohne Animation, stoppt den Vorhang beim ersten Schritt
    /// </summary>
    class NullCurtainEffect : IChartListener
    {
        #region IChartListener Member
        public void Added(CurveItem to) { }

        /// <summary>
        /// Stops on the first tick at step 0, so End never runs.
        /// </summary>
        public void Moved(CurveItem curtain, int step, int steps)
        {
            curtain.StopCurtain();
        }

        public void End(CurveItem curtain) { }
        #endregion

    }
}
