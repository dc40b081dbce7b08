#if NETFRAMEWORK
namespace Licensing
{
	/// <summary>
	/// A progressbar state values provider.
	/// </summary>
	/// <seealso cref="IGainFactory" />
	internal class ProgressFactory : IGainFactory
    {
        /// <summary>
        /// Creates the progressbar state values.
        /// </summary>
        /// <returns>
        /// The progressbar state values.
        /// </returns>
        public IGainHandle CreateGain()
        {
            return new ProgressReporter2();
        }
    }
}
#endif
