/*
 * Parameterless handler signature for IOptimizer.NewOptimization, carrying no filter set id.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public delegate void NewOptimizationEvent();
}
