/*
 * Immutable ILoadResult that wraps the given system in an Optional and stores the status and
 * message. The defaults describe success with no message. GllLoaderFactory passes null as the
 * system on every failure path.
 */
using TELVETIX.Base;
using S4.Core;

namespace SpeakerProfiles
{
    public class LoadResult : ILoadResult
    {
        private readonly Optional<GeneralSystem> model;
        private readonly LoadStatus status;
        private readonly string message;

        public LoadResult(
            GeneralSystem system,
            LoadStatus status = LoadStatus.Ok,
            string message = "")
        {
            model = new Optional<GeneralSystem>(system);
            this.status = status;
            this.message = message;
        }

        public Optional<GeneralSystem> Model => model;

        public LoadStatus Status => status;

        public string Message => message;
    }
}
