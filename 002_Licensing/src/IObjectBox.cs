/*
 * Returns graph data as an untyped object.
 */
namespace Licensing
{
    internal interface IObjectBox
    {
        object GetGraphData();
    }
}
