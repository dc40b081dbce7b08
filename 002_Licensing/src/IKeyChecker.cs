/*
 * Tells whether a DLL with the given file name exists.
 */
namespace Licensing
{
    internal interface IKeyChecker
    {
        bool DllExists(string fileName);
    }
}
