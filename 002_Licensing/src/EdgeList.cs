/*
 * Wraps a list of GraphEdge objects. The list is stored as given, not copied, and the public
 * setter can replace it.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal  class EdgeList
    {
        //all lines
        private List<GraphEdge> mEdges;
        public List<GraphEdge> Edges
        {
            get { return mEdges; }
            set { mEdges = value; }
        }

        public EdgeList(List<GraphEdge> list)
        {
            this.Edges = list;
        }
    }
}
