namespace Geometry
{
    /// <summary>
    /// Three vertex indices of one triangle.
    /// </summary>
    public struct IntTriple
    {
        public IntTriple(int first, int second, int third)
        {
            First = first;
            Second = second;
            Third = third;
        }

        public int First { get; }
        public int Second { get; }
        public int Third { get; }
    }
}
