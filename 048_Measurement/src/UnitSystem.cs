/*
 * Maps measure ids to the unit each is shown in, under a settable name that defaults to empty. Add
 * creates entries, SetUnit only replaces existing ones, and looking up an unknown id throws
 * KeyNotFoundException from the dictionary indexer.
 */
using System;
using System.Collections.Generic;

namespace Measurement {
  public class UnitSystem {
    #region Constructors

    public UnitSystem(string name) {
      units = new Dictionary<string, IUnit>();
      Name = name;
    }

    public UnitSystem() : this(string.Empty) {
    }


    private readonly Dictionary<string, IUnit> units;

    #endregion Constructors

    #region Properties

    public string Name { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Dictionary.Add throws ArgumentException for an id already present, so each id is added once.
    /// </summary>
    public void Add(string measureId, IUnit unit) {
      units.Add(measureId, unit);
    }

    /// <summary>
    /// A plain conversion through the unit's ToSi, without the rounding or step logic of
    /// ToSiPrefixed.
    /// </summary>
    public double ToSi(string measureId, double value) => units[measureId].ToSi(value);

    public string GetSymbol(string measureId) {
      return units[measureId].Symbol;
    }

    public IUnit GetUnit(string measureId) => units[measureId];

    /// <summary>
    /// The check keeps the set of measure ids fixed: new ids can come only through Add.
    /// </summary>
    public void SetUnit(string measureId, IUnit unit) {
      if (units.ContainsKey(measureId) == false) {
        throw new KeyNotFoundException(measureId + " measureId not found in the UnitSystem");
      }

      units[measureId] = unit;
    }

    /// <summary>
    /// True when other has every measure id of this system, so an empty system fits any.
    /// </summary>
    public bool IsEquivalentTo(UnitSystem other) => new HashSet<string>(units.Keys).IsSubsetOf(other.units.Keys);

    public bool Contains(string measureId) => units.ContainsKey(measureId);

    /// <summary>
    /// Joins every symbol with ", " in dictionary enumeration order; symbols "s" and "W" build "s,
    /// W, ", which is trimmed to "s, W".
    /// </summary>
    public string GetAllSymbols() {
      var symbols = string.Empty;
      foreach (var pair in units) {
        symbols += pair.Value.Symbol + ", ";
      }

      // Only an empty system leaves fewer than two characters, so it returns the empty string.
      if (symbols.Length < 2) {
        return symbols;
      }

      return symbols.Remove(symbols.Length - 2);
    }

    #endregion Methods
  }
}
