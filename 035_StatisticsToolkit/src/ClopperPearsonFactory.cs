/*
 * Supplies Clopper–Pearson intervals through the proportion-interval factory interface, passing
 * the success and trial counts straight to the interval.
 */
using S4.Core;

namespace Statistics.Toolkit
{
    [Factory]
    public class ClopperPearsonFactory : IProportionIntervalFactory
    {
        public IProportionInterval CreateInterval(int successes, int trials)
        {
            return new ClopperPearsonInterval(successes, trials);
        }
    }
}
