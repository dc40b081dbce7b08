namespace BRASATRA.SoundSources.DllInterfaceTypes
{
	/// <summary>
	/// Interface of a sound source that names the optimization engine it prefers.
	/// </summary>
	public interface IOptimizationEngine
	{
		/// <summary>
		/// Gets the unique identifier of the preferred optimization engine.
		/// </summary>
		string PreferredOptimizationEngineUniqueIdentifier { get; }
	}
}
