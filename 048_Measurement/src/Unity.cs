/*
 * Compound unit whose ComponentUnits is null and whose symbol is blank.
 */
namespace Measurement {
    /// <summary>
    /// Dimensionless.
    /// </summary>
    public class Unity : CompoundUnit
    {
        public Unity()
        {
            ComponentUnits = null;
        }

        public override string Symbol => "";
    }
}
