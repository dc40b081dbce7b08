/*
 * Creates plugin splay angles from a mechanics model.
 */
namespace Licensing
{
    internal interface ISplayAnglesProvider
    {
        BRASATRA.Plugin.LineArraySplayAngles.ILineArraySplayAngles CreateSplayAngles(Licensing.IMechanicsModel model);
    }
}
