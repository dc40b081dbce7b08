/*
 * Creates an IObjectBox for a sound project.
 */
namespace Licensing
{
    internal interface IObjectBoxFactory
    {
        Licensing.IObjectBox Create(Licensing.ISoundProject project);
    }
}
