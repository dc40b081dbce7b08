using System.Threading.Tasks;

namespace Geometry
{
    internal interface IAsyncLoader<TResult>
    {
        Task<TResult> Result { get; }
        /// <summary>
        /// Asks the loader to cancel; a Result task that has not finished may then end up
        /// cancelled.
        /// </summary>
        void Cancel();
    }
}
