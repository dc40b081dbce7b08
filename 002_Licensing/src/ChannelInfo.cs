/*
 * Holds a settings direction with a row count and a column count as a fixed value: the constructor
 * stores all three as given, with no check on the counts, and the read-only properties return them
 * unchanged.
 */
namespace Licensing
{
    internal class ChannelInfo : ISettingsSource2
    {
        private Direction settings;
        private int rows;
        private int columns;

        internal ChannelInfo(Direction settings, int rows, int columns)
        {
            this.settings = settings;
            this.rows = rows;
            this.columns = columns;
        }

        public Direction Settings
        {
            get
            {
                return this.settings;
            }
        }

        public int Rows
        {
            get
            {
                return this.rows;
            }
        }

        public int Columns
        {
            get
            {
                return this.columns;
            }
        }
    }
}
