/*
 * Adapts a unit manager to the IUnitSystem interface. Eight UnitAdapter objects are made, one per
 * quantity name, and every conversion, formatting and parsing call is passed on with that name.
 * Because they hold no unit state of their own, they follow the manager's current system without
 * being rebuilt. The manager's Changed event is forwarded as Changed until Dispose detaches it.
 */
using System;
using BRASATRA.Plugin.Units;
using Geometry;

namespace Licensing
{
    /// <inheritdoc />
    internal class UnitSystemAdapter : IProcessingModule, IUnitSystem, System.IDisposable
    {
        private readonly Measurement.IUnitManager unitSink;
        private readonly IUnit length;
        private readonly IUnit area;
        private readonly IUnit volume;
        private readonly IUnit mass;
        private readonly IUnit pressure;
        private readonly IUnit temperature;
        private readonly IUnit speed;
        private readonly IUnit force;

        /// <inheritdoc />
        public UnitSystemAdapter(Measurement.IUnitManager unitSink)
        {
            s4ut.ArgumentGuard.ThrowIfNullNamed(unitSink, "unitSystemManager");
            this.unitSink = unitSink;
            // Subscribing once here lets one Changed event cover all eight units, since none of
            // them caches values.
            this.unitSink.Changed += OnUnitSystemChanged;
            length = new UnitAdapter("Length", this.unitSink);
            area = new UnitAdapter("VenueArea", this.unitSink);
            volume = new UnitAdapter("VenueVolume", this.unitSink);
            mass = new UnitAdapter("SystemMass", this.unitSink);
            pressure = new UnitAdapter("AirPressure", this.unitSink);
            temperature = new UnitAdapter("Temperature", this.unitSink);
            speed = new UnitAdapter("SpeedOfSound", this.unitSink);
            force = new UnitAdapter("Force", this.unitSink);
        }

        /// <inheritdoc />
        public IUnit CurrentDefaultLength => length;
        /// <inheritdoc />
        public IUnit CurrentDefaultArea => area;
        /// <inheritdoc />
        public IUnit CurrentDefaultVolume => volume;
        /// <inheritdoc />
        public IUnit CurrentDefaultMass => mass;
        /// <inheritdoc />
        public IUnit CurrentDefaultPressure => pressure;
        /// <inheritdoc />
        public IUnit CurrentDefaultTemperature => temperature;
        /// <inheritdoc />
        public IUnit CurrentDefaultSpeed => speed;
        /// <inheritdoc />
        public IUnit CurrentDefaultForce => force;
        /// <inheritdoc />
        public event Action Changed;

        /// <inheritdoc />
        public UnitSystem CurrentSystem
        {
            get
            {
                // Only the names "MKS" and "US" are mapped; any other manager name makes the
                // getter throw NotImplementedException.
                switch (unitSink.Name)
                {
                    case "MKS":
                        return UnitSystem.MetricSi;
                    case "US":
                        return UnitSystem.Us;
                    default:
                        throw new NotImplementedException();
                }
            }
        }
        /// <inheritdoc />
        public void Dispose()
        {
            // Detaching is needed so the manager no longer calls into this adapter after disposal.
            unitSink.Changed -= OnUnitSystemChanged;
        }

        private void OnUnitSystemChanged()
        {
            s4co.EventRaiser.Raise(Changed);
        }

        /// <inheritdoc />
        private class UnitAdapter : IUnit
        {
            /// <summary>
            /// The quantity name is the key handed to every manager call, so it must be a name the
            /// manager knows.
            /// </summary>
            private readonly string quantity;
            private readonly Measurement.IUnitManager unitSink;

            public UnitAdapter(string quantity, Measurement.IUnitManager unitSink)
            {
                this.unitSink = unitSink;
                this.quantity = quantity;
            }

            #region Interface IUnit

            /// <inheritdoc />
            public double ConvertToSI(double value)
            {
                // Each call goes to the manager, so the result uses whatever unit system is
                // current at the time of the call.
                return unitSink.ToSi(quantity, value);
            }

            /// <inheritdoc />
            public double ConvertFromSI(double value)
            {
                return unitSink.FromSi(quantity, value);
            }

            /// <inheritdoc />
            public string ToFormattedUnitString(double value)
            {
                return unitSink.FormatWithSymbol(quantity, value);
            }

            /// <inheritdoc />
            public double? TryParseToSI(string text)
            {
                // Any exception from ParseValue is turned into null, so callers cannot tell
                // invalid text from other failures.
                try
                {
                    return unitSink.ParseValue(text, quantity);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <inheritdoc />
            public string Symbol => unitSink.GetSymbol(quantity);

            #endregion
        }
    }
}
