/*
 * Factory contract producing an IWorkspace through its single Create method.
 */
namespace Canvas
{
    public interface IWorkspaceFactory
    {
        IWorkspace Create();
    }
}
