/*
 * Creates a proportion interval from success and trial counts.
 */
namespace Statistics.Toolkit
{
    public interface IProportionIntervalFactory
    {
        IProportionInterval CreateInterval(int successes, int trials);
    }
}
