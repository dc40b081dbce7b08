using s4fgi;
using s4soas;
using Geometry;

namespace Licensing
{
    /// <summary>
    /// Two-way mapping between the filter kind and the system kind. Only these three values are
    /// mapped.
    /// </summary>
    public static class SystemKindMap
    {
        private static readonly BiDictionary<grbn, SolverKind> map;

        public static SolverKind ToSystemKind(this grbn kind)
        {
            return map.GetValue(kind);
        }

        public static grbn Togrbn(this SolverKind kind)
        {
            return map.GetKey(kind);
        }

        static SystemKindMap()
        {
            BiDictionary<grbn, SolverKind> kindMap = new BiDictionary<grbn, SolverKind>();
            kindMap.Add(grbn.Standard, SolverKind.Proportional);
            kindMap.Add(grbn._5x, SolverKind.Tertiary);
            kindMap.Add(grbn.SplayAngle, SolverKind.Exhaustive);
            map = kindMap;
        }
    }
}
