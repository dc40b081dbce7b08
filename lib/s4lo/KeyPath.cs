namespace s4lo
{
    /// <summary>
    /// Where a value lies in a store: the keys of nested values are built by appending text to the
    /// path of their owner ("_colors" + "Keys"), so the path is one string.
    /// </summary>
    public class KeyPath
    {
        private readonly string path;

        public KeyPath(string path)
        {
            this.path = path ?? "";
        }

        public static KeyPath operator +(KeyPath path, string suffix)
        {
            return new KeyPath(path.path + suffix);
        }

        public static implicit operator KeyPath(string path)
        {
            return new KeyPath(path);
        }

        public override string ToString()
        {
            return path;
        }
    }
}
