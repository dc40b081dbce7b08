/*
 * An IUnitManager that ignores its unit system and measure ids and answers with fixed results.
 * Setters do nothing, every measure is reported present, text results are constant strings,
 * parsing gives 1, and Changed is never raised.
 */
using System;

namespace Measurement {
  public class NullUnitManager : IUnitManager {

    public string Name => "Null Unit System";

    public event Action Changed;

    public void SetUnitSystem(UnitSystem unitSystem) { }

    public void SetUnit(string measureId, Unit unit) { }

    public string GetSymbol(string measureId) => "x";

    public string GetAllSymbols() => "x";

    /// <summary>
    /// ToSi and ToSiPrefixedAlt scale by 0.1 and drop the sign, so -30 gives 3.
    /// </summary>
    public double ToSi(string measureId, double value) => Math.Abs(0.1 * value);

    public double ToSiPrefixedAlt(string measureId, double value) => Math.Abs(0.1 * value);

    public double FromSi(string measureId, double value) => value;

    public double ToSiPrefixed(string measureId, double value) => value;

    public string Format(string measureId, double value) => "NullValue";

    public string FormatWithSymbol(string measureId, double value) => "NullValue NullUnit";

    public double ParseValue(string text, string measureId) => 1;

    public bool HasMeasure(string measureId) => true;
  }
}
