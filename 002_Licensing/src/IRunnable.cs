/*
 * Single operation that runs an import.
 */
namespace Licensing
{
    internal interface IRunnable
    {
        void ExecuteImport();
    }
}
