/*
 * Compound unit multiplying two components; its SI factor is the product of theirs.
 */
namespace Measurement {
    /// <summary>
    /// Product of two units.
    /// </summary>
    public class TwoUnitProduct<TFirst, TSecond> : CompoundUnit where TFirst : Unit, new() where TSecond : Unit, new()
    {
        public TwoUnitProduct()
        {
            ComponentUnits = new Unit[2];
            this.ComponentUnits[0] = new TFirst();
            this.ComponentUnits[1] = new TSecond();
            // Example: two Metre components count "m" twice and build "m²".
            CompositeSymbol = BuildSymbol();
        }

        public override string Symbol => CompositeSymbol;
    }
}
