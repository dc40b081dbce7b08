/*
 * Read-write summation switch and a double summation value.
 */
namespace Licensing
{
    public interface IRatedSettings
    {
        bool SummationEnabled { get; set; }
        double SummationValue { get; set; }
    }
}
