using System;
using System.Windows.Forms;

namespace Charting
{
    /// <summary>
    /// This represents an individual bit in a FlagCheckedListBox.
    /// </summary>
    public class FlagItem
    {
        /// <summary>
        /// The value to represent if a particular item is checked
        /// </summary>
        public int Flag;
        /// <summary>
        /// The label for this item
        /// </summary>
        public string Label;

        public FlagItem(int flag, string label)
        {
            this.Flag = flag;
            this.Label = label;
        }

        public override string ToString()
        {
            return this.Label;
        }

        /// <summary>
        /// This tells whether this bit is actually a bit, in the technical
        /// sense of the word.  If it is (bit == 1, 2, 4, 8, 16, ...), it
        /// returns true, otherwise it returns false.
        /// </summary>
        public bool IsSingleFlag
        {
            get
            {
                // Zero also counts as a single flag here, because 0 & -1 is 0.
                return (this.Flag & (this.Flag - 1)) == 0;
            }
        }

        /// <summary>
        /// This helps to jump over the superset values (and possibly other
        /// listed values) and instead only deals with unique
        /// values.  This is used in updating the collective value and UI for
        /// a control that displays all possible combinations of a set of bit
        /// values that make up an Enum.
        /// </summary>
        /// <param name="other">The bit to compare against</param>
        /// <returns>Whether this bit is included in the other bit</returns>
        public bool ContainsFlag(FlagItem other)
        {
            // True only when this item is a single bit, or zero, and all of its bits lie inside
            // other. A combined flag is never reported as contained.
            return (this.IsSingleFlag && ((this.Flag & other.Flag) == this.Flag));
        }
    }
}
