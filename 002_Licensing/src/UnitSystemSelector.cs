namespace Licensing
{
    using System.ComponentModel.Composition;
    using Measurement;

    /// <summary>
    /// Builds the US and MKS unit sets once, then gives the host the set that matches the
    /// MetricUnits setting.
    /// </summary>
    [Export]
    internal class UnitSystemSelector : IDeviceSource
    {
        private readonly IUnitManager _Host;
        private readonly UnitSystem _FeetBasedUnits;
        private readonly UnitSystem _MeterBasedUnits;

        /// <summary>
        /// Both unit sets register the same keys, so a lookup by key works whichever set is active.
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

        private UnitSystem _CurrentUnits;

        public UnitSystemSelector(IUnitManager host)
        {
            _Host = host;
            _FeetBasedUnits = new UnitSystem(UsSystemName);
            _MeterBasedUnits = new UnitSystem(MksSystemName);

            _MeterBasedUnits.Add("Angle", new AngleUnit());
            _MeterBasedUnits.Add(LengthKey, new LengthUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _MeterBasedUnits.Add(VenueAreaKey, new VenueAreaUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _MeterBasedUnits.Add(VenueVolumeKey, new VenueVolumeUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _MeterBasedUnits.Add(SystemMassKey, new MassUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            // Air pressure is registered with Factor 100 and no decimals in both sets, so it is
            // identical under MKS and US.
            _MeterBasedUnits.Add(AirPressureKey, new PressureUnit { Kind = UnitKind.Default, Decimals = 0, Factor = 100d });
            _MeterBasedUnits.Add(TemperatureKey, new TemperatureUnit { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });
            _MeterBasedUnits.Add(SpeedOfSoundKey, new SpeedOfSoundUnit<Quantity<LengthUnit>, Quantity<Scale>> { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });
            _MeterBasedUnits.Add(ForceKey, new ForceUnit { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });

            _FeetBasedUnits.Add("Angle", new AngleUnit());
            _FeetBasedUnits.Add(LengthKey, new UsLengthUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _FeetBasedUnits.Add(VenueAreaKey, new UsVenueAreaUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _FeetBasedUnits.Add(VenueVolumeKey, new UsVenueVolumeUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _FeetBasedUnits.Add(SystemMassKey, new UsMassUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _FeetBasedUnits.Add(AirPressureKey, new PressureUnit { Kind = UnitKind.Default, Decimals = 0, Factor = 100d });
            _FeetBasedUnits.Add(TemperatureKey, new UsTemperatureUnit { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });
            _FeetBasedUnits.Add(SpeedOfSoundKey, new SpeedOfSoundUnit<Quantity<UsLengthUnit>, Quantity<Scale>> { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });
            _FeetBasedUnits.Add(ForceKey, new UsForceUnit { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });

            // Reacts to every settings change, whatever its name. The ReferenceEquals check in
            // HandleUnitsChanged keeps the host from being called again while MetricUnits is
            // unchanged.
            MainForm.Settings2.PropertyChanged += HandleUnitsChanged;
            // _CurrentUnits is still null here, so this first call always passes a unit set to the
            // host.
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
            var currentSelected = MainForm.Settings2.MetricUnits
                ? _MeterBasedUnits
                : _FeetBasedUnits;
            if (ReferenceEquals(_CurrentUnits, currentSelected)) return;

            _CurrentUnits = currentSelected;
            _Host.SetUnitSystem(currentSelected);
        }
    }
}
