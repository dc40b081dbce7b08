/*
 * Covariant factory whose Build takes no arguments and returns the type parameter.
 */
namespace Documents
{
    public interface IFactory<out builder>
    {
        builder Build();
    }
}
