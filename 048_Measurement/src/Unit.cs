/*
 * Base for concrete units: a subclass supplies only ToSiFactor and Symbol, and conversions
 * multiply or divide by that factor. Mode chooses between rounding through a PrecisionFormatter
 * built from Digits and Decimals, and fixed Resolution steps with plain formatting to Power
 * decimals.
 */
using System;

namespace Measurement {
  public abstract class Unit : IUnit {

      #region Methods

    /// <summary>
    /// For a YardUnit, 2 gives 2 × 0.9144 = 1.8288, and FromSi(1.8288) gives back 2.
    /// </summary>
    public virtual double ToSi(double value) => value * ToSiFactor;

    public virtual double FromSi(double value) => value / ToSiFactor;

    /// <summary>
    /// In Precision mode, the SI value is taken into this unit, passed to CeilToPrecision, and
    /// taken back to SI.
    /// </summary>
    public virtual double ToSiPrefixed(double value) {
      if (Mode == PrefixMode.Precision) {
        var siValue = FromSi(value);
        var rtValue = CreateFormatter().CeilToPrecision(siValue);

        return ToSi(rtValue);
      }

      // Outside Precision mode, value is ignored and the result is one Resolution step in SI, for
      // example 0.9144 for a YardUnit with Resolution 1.
      return Resolution * ToSiFactor;
    }

    public virtual double ToSiPrefixedAlt(double value) {
      if (Mode == PrefixMode.Precision) {
        var siValue = FromSi(value);
        var rtValue = CreateFormatter().FloorToPrecision(siValue);

        return ToSi(rtValue);
      }

      return Resolution * ToSiFactor;
    }

    /// <summary>
    /// The text is read as a number in this unit, then converted to SI.
    /// </summary>
    public virtual double ParseToSi(String text) => ToSi(NumberText.ParseNumber(text));

    public String Format(double value) => Format(value, Digits, Decimals);

    /// <summary>
    /// The SI value is first expressed in this unit. With Mode None and Power 2, the format string
    /// is "N2".
    /// </summary>
    public virtual String Format(double value, int digits, int decimals) {
      var siNumber = FromSi(value);

      return Mode == PrefixMode.Precision
        ? new PrecisionFormatter {SignificantDigits = digits, DecimalPlaces = decimals}.ToDisplayString(siNumber)
        : NumberText.FormatNumber(siNumber, "N" + Power);
    }

    /// <summary>
    /// Converts a value in this unit into TUnit by way of SI, building a new TUnit with default
    /// settings on each call.
    /// </summary>
    public double ToSi<TUnit>(double value) where TUnit : Unit, new() => new TUnit().FromSi(ToSi(value));

    public abstract string Symbol { get; }

    #endregion

    private int LimitDigits(int digits) => Math.Min(digits, MaxDigits);

    public PrefixMode Mode { get; set; } = PrefixMode.None;

    public int Power { get; set; }

    public double Resolution { get; set; } = 1;

    /// <summary>
    /// Setters cap Digits and Decimals at 15 with no lower bound, so setting 20 stores 15.
    /// </summary>
    public int Digits {
      get => digits;
      set => digits = LimitDigits(value);
    }

    public int Decimals {
      get => decimals;
      set => decimals = LimitDigits(value);
    }

    private int digits = 15;

    private int decimals = 2;

    private const int MaxDigits = 15;
    protected abstract double ToSiFactor { get; }
    private PrecisionFormatter CreateFormatter() {
      return new PrecisionFormatter {
        SignificantDigits = Digits,
        DecimalPlaces = Decimals
      };
    }


  }
}
