/*
 * Bundles an integer index, a name and a gain value, each assigned once by the constructor and
 * read-only afterwards because every setter is private.
 */
using System;

namespace Licensing
{
    internal class TripleValue
    {

        /// <summary>
        /// Arguments are stored unchecked, so a null name or a negative or NaN gain is kept as
        /// given.
        /// </summary>
        public TripleValue(int id, string name, double gain)
        {
            this.Index = id;
            this.Name = name;
            this.Gain = gain;
        }

        private int index;
        public int Index
        {
            get
            {
                return index;
            }
            private set
            {
                index = value;
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }

        private double gain;
        public double Gain
        {
            get
            {
                return gain;
            }
            private set
            {
                gain = value;
            }
        }
    }
}
