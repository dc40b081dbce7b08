/*
 * Holds the active UnitSystem and forwards each call to the unit that system has for the measure
 * id. An unknown id makes the system lookup throw KeyNotFoundException. Replacing the system or
 * one of its units raises Changed, but only after the change succeeds.
 */
using System;
using System.Collections.Generic;

namespace Measurement {
  public class UnitManager : IUnitManager {
    public const string IncompatibleUnitSystemMessage = "Previous UnitSystem is not compatible with the selected UnitSystem";

    private UnitSystem currentSystem = new UnitSystem();

    public string Name {
      get {
        // The initial system has an empty name, so Name throws until a named system is set.
        if (string.IsNullOrEmpty(currentSystem.Name)) {
          throw new NullReferenceException();
        }

        return currentSystem.Name;
      }
    }
    public event Action Changed;
    public void SetUnitSystem(UnitSystem unitSystem) {
      try {
        // A system that lacks a measure of the current one fails the comparison, and the
        // KeyNotFoundException is rethrown with IncompatibleUnitSystemMessage.
        if (!currentSystem.IsEquivalentTo(unitSystem))
          throw new KeyNotFoundException();
      }
      catch (KeyNotFoundException) {
        throw new KeyNotFoundException(IncompatibleUnitSystemMessage);
      }

      // The passed instance itself becomes current, so later SetUnit calls change that same
      // object.
      currentSystem = unitSystem;
      Changed?.Invoke();
    }

    /// <summary>
    /// Only ids already in the system can be set; otherwise the system throws KeyNotFoundException
    /// and Changed is not raised.
    /// </summary>
    public void SetUnit(string measureId, Unit unit) {
      currentSystem.SetUnit(measureId, unit);
      Changed?.Invoke();
    }

    public string GetSymbol(string measureId) => currentSystem.GetSymbol(measureId);

    public string GetAllSymbols() => currentSystem.GetAllSymbols();

    /// <summary>
    /// ToSi here returns the unit's ToSiPrefixed result, while ToSiPrefixed below returns the
    /// unit's plain ToSi conversion.
    /// </summary>
    public double ToSi(string measureId, double value) => currentSystem.GetUnit(measureId).ToSiPrefixed(value);

    public double ToSiPrefixedAlt(string measureId, double value) => currentSystem.GetUnit(measureId).ToSiPrefixedAlt(value);

    public double FromSi(string measureId, double value) => currentSystem.GetUnit(measureId).FromSi(value);

    public double ToSiPrefixed(string measureId, double value) => currentSystem.GetUnit(measureId).ToSi(value);

    public string Format(string measureId, double value) => currentSystem.GetUnit(measureId).Format(value);

    public string FormatWithSymbol(string measureId, double value) {
      var text = currentSystem.GetUnit(measureId).Format(value);
      var symbol = currentSystem.GetUnit(measureId).Symbol;

      // A degree sign joins the number without a space, so "21" becomes "21°"; other symbols get
      // one space, as in "5 W".
      return symbol != "°" ? text + " " + symbol : text + symbol;
    }

    public double ParseValue(string text, string measureId) => currentSystem.GetUnit(measureId).ParseToSi(text);

    public bool HasMeasure(string measureId) => currentSystem.Contains(measureId);
  }
}
