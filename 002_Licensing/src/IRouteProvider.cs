/*
 * Returns pointer info through its Mode method.
 */
namespace Licensing
{
    internal interface IRouteProvider
    {
        s4dtg.PointerInfo Mode();
    }
}
