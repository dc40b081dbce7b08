/*
 * Compound unit multiplying three components, whose symbol is built once after all three are set.
 */
namespace Measurement {
    /// <summary>
    /// Product of three units.
    /// </summary>
    public class ThreeUnitProduct<TFirst, TSecond, TThird> : CompoundUnit where TFirst : Unit, new() where TSecond : Unit, new() where TThird : Unit, new()
    {
        public ThreeUnitProduct()
        {
            ComponentUnits = new Unit[3];
            this.ComponentUnits[0] = new TFirst();
            this.ComponentUnits[1] = new TSecond();
            this.ComponentUnits[2] = new TThird();
            // Example: three Metre components count "m" three times and build "m³" rather than
            // "m*m*m".
            CompositeSymbol = BuildSymbol();
        }

        public override string Symbol => CompositeSymbol;
    }
}
