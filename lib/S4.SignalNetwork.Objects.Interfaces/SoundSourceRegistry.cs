using s4lo;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Registers the stored types of this library with the store's type registry (at start-up).
    /// </summary>
    public static class SoundSourceRegistry
    {
        public static void Register()
        {
            ColorServices.Register(OptimizationParameters.TypeName, OptimizationParameters.Version, () => new OptimizationParameters());
        }
    }
}
