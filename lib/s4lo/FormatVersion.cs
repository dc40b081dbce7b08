namespace s4lo
{
    /// <summary>
    /// Version of a stored type's layout. It is written beside every stored object; an object
    /// written by a newer major version than the one registered cannot be read.
    /// </summary>
    public class FormatVersion
    {
        public FormatVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public int Major { get; }

        public int Minor { get; }

        public override string ToString()
        {
            return Major + "." + Minor;
        }
    }
}
