/*
 * Creates a profile view object source from a pauseable source.
 */
namespace Licensing
{
    internal interface IResolver
    {
        Licensing.IObjectSource CreateProfileView(Licensing.IPauseable source);
    }
}
