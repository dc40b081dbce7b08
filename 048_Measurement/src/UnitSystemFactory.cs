/*
 * Builds the named unit systems that UnitManager switches between, keyed by the measure id
 * constants, with each call returning a new system holding new unit instances. Their measure sets
 * govern UnitManager.SetUnitSystem, which needs every id of the current system in the next one. So
 * Europe and US can replace each other, and EuropeSmall can become Europe but not the reverse,
 * since Speed is missing. ImperialUS, holding only Length, can become any of the others but cannot
 * follow them.
 */
namespace Measurement {
  public class UnitSystemFactory : IUnitSystemFactory {
    #region Fields

    public const string LengthMeasure = "Length";
    public const string AreaMeasure = "Area";
    public const string VolumeMeasure = "Volume";
    public const string AngleMeasure = "Angle";
    public const string TemperatureMeasure = "Temperature";
    public const string TimeMeasure = "Time";
    public const string WeightMeasure = "Weight";
    public const string PressureMeasure = "Pressure";
    public const string SpeedMeasure = "Speed";

    public const string EuropeMetricSystem = "Europe Metric";
    public const string UsMetricSystem = "US Metric";
    public const string EuropeSystem = "Europe";
    public const string EuropeSmallSystem = "EuropeSmall";
    public const string UsSystem = "US";
    public const string ImperialUsSystem = "ImperialUS";

    #endregion Fields

    #region Factory Methods

    public UnitSystem CreateEurope() {
      var system = new UnitSystem(EuropeSystem);
      // Mode None and Resolution 1 restate Unit's defaults. Power 2 makes Format use "N2", and
      // ToSiPrefixed returns one Resolution step of the unit in SI.
      system.Add(LengthMeasure, new Metre {
        Mode = PrefixMode.None, Power = 2, Resolution = 1
      });
      system.Add(TemperatureMeasure, new Celsius());
      system.Add(PressureMeasure, new Hectopascal());
      system.Add(SpeedMeasure, new MetresPerSecond());

      return system;
    }

    public UnitSystem CreateUs() {
      var system = new UnitSystem(UsSystem);
      // Same settings as the Europe length unit, so both systems format length with "N2".
      system.Add(LengthMeasure, new Foot {
          Mode = PrefixMode.None,
          Power = 2,
          Resolution = 1
        }
      );

      system.Add(TemperatureMeasure, new Fahrenheit());
      system.Add(PressureMeasure, new Psi());
      system.Add(SpeedMeasure, new FeetPerSecond());

      return system;
    }

    public UnitSystem CreateEuropeSmall() {
      var system = new UnitSystem(EuropeSmallSystem);

      // These units keep the defaults of their own classes.
      system.Add(LengthMeasure, new Centimetre());
      system.Add(TemperatureMeasure, new Celsius());
      system.Add(PressureMeasure, new Pascal());
      return system;
    }

    public UnitSystem CreateImperialUs() {
      var system = new UnitSystem(ImperialUsSystem);

      system.Add(LengthMeasure, new MilFeetAndInches());

      return system;
    }

    #endregion
  }
}
