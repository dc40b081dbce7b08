/*
 * Contract for a unit: converting values to and from SI, rounding to its precision, parsing and
 * formatting text, and giving its symbol.
 */
namespace Measurement {
  public interface IUnit {

      #region Methods

    double ToSi(double value);

    double FromSi(double value);

    double ToSiPrefixed(double value);

    double ToSiPrefixedAlt(double value);

    double ParseToSi(string text);

    string Format(double value);

    #endregion

      #region Properties

    string Symbol { get; }

    #endregion
  }
}
