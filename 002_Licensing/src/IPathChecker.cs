/*
 * Tells whether a license is valid.
 */
namespace Licensing
{
    internal interface IPathChecker
    {
        bool IsValid(eaba.License license);
    }
}
