/*
 * Creates an ISubscription, taking no arguments.
 */
namespace Licensing
{
    internal interface ISubscriptionFactory
    {
        Licensing.ISubscription Create();
    }
}
