/*
 * Holds completed and total counts. Every assignment to CompletedCount raises ProgressChanged with
 * the new value, even when the value is unchanged, while assigning TotalCount raises nothing.
 */
namespace Licensing
{
	internal class ProgressReporter : global::Licensing.IEventPair<int>
	{
		private int completedCount;
		private int totalCount;
		public int TotalCount
		{
			get
			{
				return this.totalCount;
			}
			set
			{
				this.totalCount = value;
			}
		}
		public event global::System.Action<int> ProgressChanged;
		public int CompletedCount
		{
			get
			{
				return this.completedCount;
			}
			set
			{
				this.completedCount = value;
				global::S4.Core.EventRaiser.Raise<int>(this.ProgressChanged, this.completedCount);
			}
		}
	}
}
