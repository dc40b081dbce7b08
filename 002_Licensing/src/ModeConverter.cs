/*
 * Maps the view's mode values to the item's anchor values and back, using one two-way dictionary
 * built once in the static constructor. It holds three pairs: Start, Middle and End each map to
 * the member of the same name on the other side. ToCoordinateMode looks up by view mode and
 * ToViewMode looks up by anchor, so both directions use the same table.
 */
namespace Licensing
{
    internal static class ModeConverter
    {
        private static readonly Validation.BiDictionary<s4fgi.ViewMode, Anchor> modes;
        static ModeConverter()
        {
            var map = new Validation.BiDictionary<s4fgi.ViewMode, Anchor>();
            map.Add(s4fgi.ViewMode.Start, 
                    Anchor.Start);
            map.Add(s4fgi.ViewMode.Middle, 
                    Anchor.Middle);
            map.Add(s4fgi.ViewMode.End, 
                    Anchor.End);
            modes = map;
        }

        public static Anchor ToCoordinateMode(s4fgi.ViewMode mode)
        {
            return modes.GetValue(mode);
        }

        public static s4fgi.ViewMode ToViewMode(Anchor anchor)
        {
            return modes.GetKey(anchor);
        }
    }    
}
