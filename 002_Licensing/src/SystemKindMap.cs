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
        private static readonly BiDictionary<FirKind, SolverKind> map;

        public static SolverKind ToSystemKind(this FirKind kind)
        {
            return map.GetValue(kind);
        }

        public static FirKind ToFirKind(this SolverKind kind)
        {
            return map.GetKey(kind);
        }

        static SystemKindMap()
        {
            BiDictionary<FirKind, SolverKind> kindMap = new BiDictionary<FirKind, SolverKind>();
            kindMap.Add(FirKind.LinearPhase, SolverKind.Exhaustive);
            kindMap.Add(FirKind.None, SolverKind.Tertiary);
            kindMap.Add(FirKind.MinimumPhase, SolverKind.Proportional);
            map = kindMap;
        }
    }
}
