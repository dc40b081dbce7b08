/*
 * Exported table of fixed integers; each property returns the number in its name. The A and B
 * suffixes mark pairs that hold the same value under separate names, so one of them can change
 * without affecting its users.
 */
namespace Licensing
{
    using System.ComponentModel.Composition;

    [Export]
    internal class Dimensions : IIntMap
    {
        public int Dimension10 => 10;
        public int Dimension100 => 100;
        public int Dimension0 => 0;
        /// <summary>
        /// Second name for 0, kept separate from Dimension0.
        /// </summary>
        public int Dimension0B => 0;
        public int Dimension11 => 11;
        public int Dimension9 => 9;
        public int Dimension100B => 100;
        public int Dimension200 => 200;
        public int Dimension400 => 400;
        public int Dimension1000 => 1000;
        public int Dimension2000 => 2000;
        public int Dimension2250 => 2250;
        public int Dimension2500 => 2500;
        public int Dimension3000 => 3000;
        public int Dimension3100 => 3100;
        public int Dimension3500 => 3500;
        public int Dimension4000 => 4000;
        public int Dimension4500A => 4500;
        /// <summary>
        /// ArrowPresenter reads this value as its Depth.
        /// </summary>
        public int Dimension4500B => 4500;
        public int Dimension5000 => 5000;
        public int Dimension5500 => 5500;
        public int Dimension5600 => 5600;
        public int Dimension6000 => 6000;
        public int Dimension10000 => 10000;
    }
}
