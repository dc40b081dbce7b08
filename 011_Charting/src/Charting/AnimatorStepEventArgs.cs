namespace Charting
{
    /// <summary>
    /// Carries the progress of one animator tick plus the object passed to StartAnimation.
    /// </summary>
    public class AnimatorStepEventArgs
    {
        /// <summary>Percentage of the animation done since starting it</summary>
		public float PercentDone;
		/// <summary>Number of Steps left</summary>
		public int StepsLeft;
		/// <summary>object given by StartAnimation</summary>
		public object UserData;
		/// <summary>Constructor</summary>
		/// <param name="percentDone">Percentage of the animation done since starting it</param>
		/// <param name="stepsLeft">Number of Steps left</param>
		/// <param name="userData">object given by StartAnimation</param>
		public AnimatorStepEventArgs(float percentDone, int stepsLeft, object userData)
		{
			PercentDone = percentDone;
			StepsLeft = stepsLeft;
			UserData = userData;
		}
    }
}
