namespace BRASATRA.SoundSources
{

  /// <summary>
  /// The unit system a sound source plug-in shows lengths in (metres or feet).
  /// </summary>
  public enum UnitSystem
  {
    Metric,
    Feet
  }
}
