/*
 * Creates plugin line-array mechanics from a mechanics model.
 */
namespace Licensing
{
    internal interface IMechanicsProvider
    {
        BRASATRA.Plugin.LineArrayMechanics.ILineArrayMechanics CreateMechanics(Licensing.IMechanicsModel model);
    }
}
