/*
 * Immutable pair of a chosen query result and a flag. SystemDefinitionHandler reads the flag to
 * choose between FindItem and FindItemOrCreate.
 */
namespace Licensing
{
	using BRASATRA.Sync.UI.Interfaces;
	using global::Geometry;
	using s4sy;

	/// <summary>
    /// Info container to pass information about selected soundsource
    /// </summary>
	internal class SoundSourceSelectionResult : IRecord
	{
		#region Dependencies

		private readonly IQueryResult item;
		private readonly bool isLinearSubArray;
		#endregion


		#region Head

		public SoundSourceSelectionResult(IQueryResult item, bool isLinearSubArray)
		{
			ArgumentGuard.ThrowIfNullNamed(item, nameof(item));

			this.item = item;
			this.isLinearSubArray = isLinearSubArray;
		}
		#endregion


		#region Properties & Indexers

		public IQueryResult Item
		{
			get { return item; }
		}

		public bool IsLinearSubArray
		{
			get { return isLinearSubArray; }
		}
        #endregion
    }
}
