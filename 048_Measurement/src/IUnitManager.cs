/*
 * Contract for a component that holds a current unit system and answers conversions, formatting
 * and parsing per measure id. Changed signals that the active units changed. Note that ParseValue
 * takes the text before the measure id, unlike the other methods.
 */
using System;

namespace Measurement {
  public interface IUnitManager {

      #region Properties

    string Name { get; }

    #endregion

      #region Methods

    void SetUnitSystem(UnitSystem unitSystem);

    void SetUnit(string measureId, Unit unit);

    string GetSymbol(string measureId);

    string GetAllSymbols();

    double ToSi(string measureId, double value);

    double ToSiPrefixedAlt(string measureId, double value);

    double FromSi(string measureId, double value);

    double ToSiPrefixed(string measureId, double value);

    string Format(string measureId, double value);

    string FormatWithSymbol(string measureId, double value);

    double ParseValue(string text, string measureId);

    bool HasMeasure(string measureId);

    #endregion

      #region Events

    event Action Changed;

    #endregion
  }
}
