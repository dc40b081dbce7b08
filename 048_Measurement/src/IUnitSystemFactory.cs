/*
 * Creates each of four named unit systems, returning a UnitSystem per call.
 */
namespace Measurement {
  public interface IUnitSystemFactory {
      #region Methods

    UnitSystem CreateEurope();

    UnitSystem CreateUs();

    UnitSystem CreateEuropeSmall();

    UnitSystem CreateImperialUs();

    #endregion
  }
}
