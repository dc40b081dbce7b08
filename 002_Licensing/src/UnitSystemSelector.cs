/*
 * Builds two fixed unit systems, MKS and US, and hands the one that matches the MetricUnits
 * setting to the injected IUnitManager. Each system gets a unit, with its display decimals, for
 * the same nine keys, so a key lookup resolves in either mode. Both sets are fully populated
 * before the first selection. Selection runs at construction and again on every settings change,
 * but the host is called only when the chosen instance actually changes.
 */
namespace Licensing
{
    using System.ComponentModel.Composition;
    using Measurement;

    [Export]
    internal class UnitSystemSelector : IDeviceSource
    {
        /// <summary>
        /// Receives whichever unit system is active through SetUnitSystem.
        /// </summary>
        private readonly IUnitManager _Host;
        private readonly UnitSystem _FeetBasedUnits;
        private readonly UnitSystem _MeterBasedUnits;

        /// <summary>
        /// Public so other code can look units up by the same keys registered below; "Angle" is
        /// registered under a literal rather than a constant.
        /// </summary>
        public const string LengthKey = "Length";
        public const string VenueAreaKey = "VenueArea";
        public const string VenueVolumeKey = "VenueVolume";
        public const string SystemMassKey = "SystemMass";
        public const string AirPressureKey = "AirPressure";
        public const string TemperatureKey = "Temperature";
        public const string SpeedOfSoundKey = "SpeedOfSound";
        public const string ForceKey = "Force";
        public const string UsSystemName = "US";
        public const string MksSystemName = "MKS";

        /// <summary>
        /// Null until the first HandleUnitsChanged call; after that it is one of the two readonly
        /// instances.
        /// </summary>
        private UnitSystem _CurrentUnits;

        public UnitSystemSelector(IUnitManager host)
        {
            _Host = host;
            _FeetBasedUnits = new UnitSystem(UsSystemName);
            _MeterBasedUnits = new UnitSystem(MksSystemName);

            _MeterBasedUnits.Add("Angle", new Degree());
            // Decimals sets the display precision for each quantity, for example two places for
            // length and area, one for temperature, speed of sound and force.
            _MeterBasedUnits.Add(LengthKey, new Metre { Mode = PrefixMode.None, Decimals = 2 });
            _MeterBasedUnits.Add(VenueAreaKey, new SquareMetre { Mode = PrefixMode.None, Decimals = 2 });
            _MeterBasedUnits.Add(VenueVolumeKey, new CubicMetre { Mode = PrefixMode.None, Decimals = 2 });
            _MeterBasedUnits.Add(SystemMassKey, new Kilogram { Mode = PrefixMode.None, Decimals = 2 });
            // Air pressure is registered in hectopascal with no decimals in both sets, so it is
            // identical under MKS and US.
            _MeterBasedUnits.Add(AirPressureKey, new Hectopascal { Mode = PrefixMode.None, Decimals = 0 });
            _MeterBasedUnits.Add(TemperatureKey, new Celsius { Mode = PrefixMode.None, Decimals = 1 });
            _MeterBasedUnits.Add(SpeedOfSoundKey, new MetresPerSecond { Mode = PrefixMode.None, Decimals = 1 });
            _MeterBasedUnits.Add(ForceKey, new Newton { Mode = PrefixMode.None, Decimals = 1 });

            // The US set registers the same keys as the MKS set, so switching systems never leaves
            // a key without a unit.
            _FeetBasedUnits.Add("Angle", new Degree());
            _FeetBasedUnits.Add(LengthKey, new Foot { Mode = PrefixMode.None, Decimals = 2 });
            _FeetBasedUnits.Add(VenueAreaKey, new SquareFoot { Mode = PrefixMode.None, Decimals = 2 });
            _FeetBasedUnits.Add(VenueVolumeKey, new CubicFoot { Mode = PrefixMode.None, Decimals = 2 });
            _FeetBasedUnits.Add(SystemMassKey, new Pound { Mode = PrefixMode.None, Decimals = 2 });
            _FeetBasedUnits.Add(AirPressureKey, new Hectopascal { Mode = PrefixMode.None, Decimals = 0 });
            _FeetBasedUnits.Add(TemperatureKey, new Fahrenheit { Mode = PrefixMode.None, Decimals = 1 });
            _FeetBasedUnits.Add(SpeedOfSoundKey, new FeetPerSecond { Mode = PrefixMode.None, Decimals = 1 });
            _FeetBasedUnits.Add(ForceKey, new PoundForce { Mode = PrefixMode.None, Decimals = 1 });

            // Subscribe, then call once with null arguments. _CurrentUnits starts null, so the
            // reference check fails and the host receives a system during construction.
            MainForm.Settings2.PropertyChanged += HandleUnitsChanged;
            HandleUnitsChanged();
        }

        public IUnitManager Host
        {
            get
            {
                return _Host;
            }
        }

        void HandleUnitsChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
        {
            // Any settings change re-runs this selection, not only a change to MetricUnits.
            var currentSelected = MainForm.Settings2.MetricUnits
                ? _MeterBasedUnits
                : _FeetBasedUnits;
            // This compares references. For example, if MetricUnits is true at construction, MKS
            // is set; a later unrelated setting change selects MKS again, the check matches, and
            // the host is not called.
            if (ReferenceEquals(_CurrentUnits, currentSelected)) return;

            // Recorded before calling the host, so the next comparison sees the system that was
            // just handed over.
            _CurrentUnits = currentSelected;
            _Host.SetUnitSystem(currentSelected);
        }
    }
}
