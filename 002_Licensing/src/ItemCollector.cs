/*
 * Builds a list of bodies from a mesh. For each point index it adds the GetPath result and, when
 * GetPathChecked returns non-null, a second body, so n points yield between n and 2n entries.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using eaba;
using Geometry;

namespace Licensing
{
    internal class ItemCollector
    {
        public ItemCollector(Mesh mesh)
        {
            items = new List<Body>();
            for (int loudspeaker = 0; loudspeaker < mesh.Points.Count; loudspeaker++)
            {
                items.Add(GeometryExtensions.GetPath(mesh, loudspeaker));

                Body lfSpeaker = GeometryExtensions.GetPathChecked(mesh, loudspeaker); 
                if (lfSpeaker != null)
                {
                    items.Add(lfSpeaker);
                }
            }
        }

        private List<Body> items;
        public ICollection<Body> Items
        {
            get
            {
                // Returns the backing list itself, not a copy.
                return items;
            }
        }
    }
}
