/*
 * Holds one static dictionary, shared across the process, from strings to integer indexes; it
 * stays null until something assigns it.
 */
using System.Collections.Generic;

namespace Geometry
{
    internal class IndexCache
    {
        internal static Dictionary<string, int> Indexes;
    }
}
