/*
 * Single operation that updates the logo.
 */
namespace Licensing
{
    internal interface IRefreshable
    {
        void UpdateLogo();
    }
}
