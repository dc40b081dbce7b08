namespace eaba
{
    /// <summary>
    /// A line of a mesh between two points, given by their signed 1-based ids.
    /// </summary>
    public class Edge
    {
        public Edge(string name, int first, int second)
        {
            Name = name;
            Points = new[] { first, second };
        }

        public string Name { get; }

        public int[] Points { get; }

        public bool IsMirrored { get; set; }
    }
}
