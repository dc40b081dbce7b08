/*
 * Creates a scope for a global network and a sound project.
 */
namespace Licensing
{
    internal interface IScopeFactory
    {
        Licensing.IScope CreateScope(Licensing.GlobalNetwork network, Licensing.ISoundProject project);
    }
}
