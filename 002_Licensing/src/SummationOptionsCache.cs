/*
 * Keeps the summation enabled flag and the summation value in memory until they are saved. It does
 * no validation and raises no events.
 */
namespace Licensing
{
	internal class SummationOptionsCache : global::Licensing.IRatedSettings
	{
		private bool summationEnabled;
		private double summationValue;
		public bool SummationEnabled
		{
			get
			{
				return this.summationEnabled;
			}
			set
			{
				this.summationEnabled = value;
			}
		}
		public double SummationValue
		{
			get
			{
				return this.summationValue;
			}
			set
			{
				this.summationValue = value;
			}
		}
	}
}
