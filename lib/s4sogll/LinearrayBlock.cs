namespace s4sogll
{
    /// <summary>
    /// The GLL definition of a line array, as the system definition holds it; each source built from it is a
    /// project of its own on the same file bytes.
    /// </summary>
    public class LinearrayBlock
    {
        private readonly byte[] data;

        public LinearrayBlock(byte[] data)
        {
            this.data = data;
        }

        public LinearraySource CreateSource()
        {
            return new LinearraySource((byte[])data.Clone());
        }
    }
}
