/*
 * Single public operation, RunAll, which takes no arguments.
 */
namespace Licensing
{
    public interface IStoppable
    {
        void RunAll();
    }
}
