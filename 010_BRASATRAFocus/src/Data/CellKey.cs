/*
 * Immutable value that bundles an unsigned 64-bit id, an integer index and a triple of integers,
 * all set once in the constructor. A default instance has id 0, index 0 and null bounds.
 */
using System;

namespace BRASATRA.Focus.Data
{
    public struct CellKey
    {
        private readonly System.UInt64 id;
        private readonly int index;
        private readonly Tuple<int, int, int> bounds;

        public CellKey(System.UInt64 id, int index, Tuple<int, int, int> bounds)
        {
            this.id = id;
            this.index = index;
            this.bounds = bounds;
        }

        public System.UInt64 Id
        {
            get { return id; }
        }

        public int Index
        {
            get { return index; }
        }

        public Tuple<int, int, int> Bounds
        {
            get { return bounds; }
        }
    }
}
