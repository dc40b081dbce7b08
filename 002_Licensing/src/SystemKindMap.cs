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
        private static readonly BiDictionary<FirKind, SystemKind> map;

        public static SystemKind ToSystemKind(this FirKind kind)
        {
            return map.GetValue(kind);
        }

        public static FirKind ToFirKind(this SystemKind kind)
        {
            return map.GetKey(kind);
        }

        static SystemKindMap()
        {
            BiDictionary<FirKind, SystemKind> kindMap = new BiDictionary<FirKind, SystemKind>();
            kindMap.Add(FirKind.LinearPhase, SystemKind.LinearPhase);
            kindMap.Add(FirKind.None, SystemKind.None);
            kindMap.Add(FirKind.MinimumPhase, SystemKind.MinimumPhase);
            map = kindMap;
        }
    }
}
