namespace Licensing
{
    using System.ComponentModel.Composition;
    using s4un;

    /// <summary>
    /// Builds the US and MKS unit sets once, then gives the host the set that matches the
    /// MetricUnits setting.
    /// </summary>
    [Export]
    internal class UnitSystemSelector : IDeviceSource
    {
        private readonly IUnitSink _Host;
        private readonly UnitSystem2 _FeetBasedUnits;
        private readonly UnitSystem2 _MeterBasedUnits;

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

        private UnitSystem2 _CurrentUnits;

        public UnitSystemSelector(IUnitSink host)
        {
            _Host = host;
            _FeetBasedUnits = new UnitSystem2(UsSystemName);
            _MeterBasedUnits = new UnitSystem2(MksSystemName);

            _MeterBasedUnits.AddUnit("Angle", new AngleUnit());
            _MeterBasedUnits.AddUnit(LengthKey, new LengthUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _MeterBasedUnits.AddUnit(VenueAreaKey, new VenueAreaUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _MeterBasedUnits.AddUnit(VenueVolumeKey, new VenueVolumeUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _MeterBasedUnits.AddUnit(SystemMassKey, new MassUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            // Air pressure is registered with Factor 100 and no decimals in both sets, so it is
            // identical under MKS and US.
            _MeterBasedUnits.AddUnit(AirPressureKey, new PressureUnit { Kind = UnitKind.Default, Decimals = 0, Factor = 100d });
            _MeterBasedUnits.AddUnit(TemperatureKey, new TemperatureUnit { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });
            _MeterBasedUnits.AddUnit(SpeedOfSoundKey, new SpeedOfSoundUnit<Quantity<LengthUnit>, Quantity<Scale>> { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });
            _MeterBasedUnits.AddUnit(ForceKey, new ForceUnit { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });

            _FeetBasedUnits.AddUnit("Angle", new AngleUnit());
            _FeetBasedUnits.AddUnit(LengthKey, new UsLengthUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _FeetBasedUnits.AddUnit(VenueAreaKey, new UsVenueAreaUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _FeetBasedUnits.AddUnit(VenueVolumeKey, new UsVenueVolumeUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _FeetBasedUnits.AddUnit(SystemMassKey, new UsMassUnit { Kind = UnitKind.Default, Decimals = 2, Factor = 1d });
            _FeetBasedUnits.AddUnit(AirPressureKey, new PressureUnit { Kind = UnitKind.Default, Decimals = 0, Factor = 100d });
            _FeetBasedUnits.AddUnit(TemperatureKey, new UsTemperatureUnit { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });
            _FeetBasedUnits.AddUnit(SpeedOfSoundKey, new SpeedOfSoundUnit<Quantity<UsLengthUnit>, Quantity<Scale>> { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });
            _FeetBasedUnits.AddUnit(ForceKey, new UsForceUnit { Kind = UnitKind.Default, Decimals = 1, Factor = 1d });

            // Reacts to every settings change, whatever its name. The ReferenceEquals check in
            // HandleUnitsChanged keeps the host from being called again while MetricUnits is
            // unchanged.
            MainForm.Settings2.PropertyChanged += HandleUnitsChanged;
            // _CurrentUnits is still null here, so this first call always passes a unit set to the
            // host.
            HandleUnitsChanged();
        }

        public IUnitSink Host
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
