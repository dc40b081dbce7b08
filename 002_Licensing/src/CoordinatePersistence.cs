/*
 * Saves and restores an IDelayHandler's IsEnabled flag and Amount under keys built from a prefix,
 * so ReadCoordinates returns what WriteCoordinates stored; missing keys read back as false and
 * 0.0.
 */
namespace Licensing
{
    using Persistence2;

    internal static class CoordinatePersistence
    {
        public static IDelayHandler ReadCoordinates(Persistence2.IValueStore store, string prefix)
        {
            // For the prefix "View" the keys are "View.DisplayCoordinatesRelativeToReference" and
            // "View.Z".
            return new ObservableProgress
            {
                IsEnabled = store.GetValue($"{prefix}.DisplayCoordinatesRelativeToReference", false),
                Amount = store.GetValue($"{prefix}.Z", 0.0)
            };
        }

        public static void WriteCoordinates(IDelayHandler settings, Persistence2.IValueStore store, string prefix)
        {
            store.SetValue($"{prefix}.DisplayCoordinatesRelativeToReference", settings.IsEnabled);
            store.SetValue($"{prefix}.Z", settings.Amount);
        }
    }
}
