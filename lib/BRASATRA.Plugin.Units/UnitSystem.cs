namespace BRASATRA.Plugin.Units
{
    public enum UnitSystem
    {
        MetricSi,
        Us,
    }
}
