/*
 * Converts between auto-splay strategies and solver kinds in both directions through one two-way
 * map filled with three fixed pairs.
 */
using s4fgi;
using s4soas;
using Geometry;

namespace Licensing
{
    public static class SystemKindMap
    {
        private static readonly BiDictionary<AutoSplayStrategy, SolverKind> map;

        public static SolverKind ToSystemKind(this AutoSplayStrategy kind)
        {
            return map.GetValue(kind);
        }

        public static AutoSplayStrategy ToAutoSplayStrategy(this SolverKind kind)
        {
            return map.GetKey(kind);
        }

        /// <summary>
        /// The static constructor fills the map before either extension method first runs. Each
        /// strategy and each solver kind appears exactly once, so both lookup directions are
        /// unambiguous.
        /// </summary>
        static SystemKindMap()
        {
            BiDictionary<AutoSplayStrategy, SolverKind> kindMap = new BiDictionary<AutoSplayStrategy, SolverKind>();
            kindMap.Add(AutoSplayStrategy.Standard, SolverKind.Proportional);
            kindMap.Add(AutoSplayStrategy._5x, SolverKind.Tertiary);
            kindMap.Add(AutoSplayStrategy.SplayAngle, SolverKind.Exhaustive);
            map = kindMap;
        }
    }
}
