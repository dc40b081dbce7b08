using System;

namespace BRASATRA.Plugin.Units
{
    /// <summary>
    /// The host's current unit system, handed to plug-ins: one unit per quantity.
    /// </summary>
    public interface IUnitSystem
    {
        IUnit CurrentDefaultLength { get; }
        IUnit CurrentDefaultArea { get; }
        IUnit CurrentDefaultVolume { get; }
        IUnit CurrentDefaultMass { get; }
        IUnit CurrentDefaultPressure { get; }
        IUnit CurrentDefaultTemperature { get; }
        IUnit CurrentDefaultSpeed { get; }
        IUnit CurrentDefaultForce { get; }
        UnitSystem CurrentSystem { get; }

        /// <summary>
        /// Raised when the user switches the unit system.
        /// </summary>
        event Action Changed;
    }
}
