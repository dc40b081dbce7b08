/*
 * Subclass that adds nothing to PoundsPerCubicFoot: same factor and symbol "pcf".
 */
namespace Measurement {
    public class PoundsPerCubicFootUnit : PoundsPerCubicFoot { }
}
