/*
 * Model-side filter set kinds, with the same member names as the GUI enum.
 */
namespace IXVALIN.Filters.Model
{
    public enum FilterSetTypes
    {
        Rdnet,
        Local,
    }
}
