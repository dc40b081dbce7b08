/*
 * Compound unit wrapping one component; BuildSymbol yields that component's symbol unchanged, such
 * as "kg".
 */
namespace Measurement {
    /// <summary>
    /// Unit made of one component unit.
    /// </summary>
    public class SingleUnitProduct<TFirst> : CompoundUnit where TFirst : Unit, new()
    {
        public SingleUnitProduct()
        {
            ComponentUnits = new Unit[1];
            this.ComponentUnits[0] = new TFirst();
            // Must run after ComponentUnits is filled, since it reads their symbols.
            CompositeSymbol = BuildSymbol();
        }

        public override string Symbol => CompositeSymbol;
    }
}
