using System.Threading.Tasks;

namespace Geometry
{
    internal interface IAsyncLoader<TResult>
    {
        Task<TResult> ResultTask { get; }
        /// <summary>
        /// Asks the loader to cancel; a ResultTask that has not finished may then end up
        /// cancelled.
        /// </summary>
        void Cancel();
    }
}
