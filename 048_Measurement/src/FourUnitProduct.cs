/*
 * Compound unit multiplying four components. The constructor fills ComponentUnits before
 * BuildSymbol runs, because the symbol is read from them.
 */
namespace Measurement {
    /// <summary>
    /// Product of four units.
    /// </summary>
    public class FourUnitProduct<TFirst, TSecond, TThird, TFourth> : CompoundUnit where TFirst : Unit, new() where TSecond : Unit, new() where TThird : Unit, new() where TFourth : Unit, new()
    {
        public FourUnitProduct()
        {
            ComponentUnits = new Unit[4];
            this.ComponentUnits[0] = new TFirst();
            this.ComponentUnits[1] = new TSecond();
            this.ComponentUnits[2] = new TThird();
            this.ComponentUnits[3] = new TFourth();
            // Example: four Metre components count "m" four times and build "m*m*m*m".
            CompositeSymbol = BuildSymbol();
        }

        public override string Symbol => CompositeSymbol;
    }
}
