/*
 * Covariant source whose Get returns one value of the type parameter; several interfaces here
 * extend it.
 */
namespace Documents
{
    public interface IProvider<out results>
    {
        results Get();
    }
}
