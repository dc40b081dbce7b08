namespace eaba
{
    /// <summary>
    /// A closed loop of a mesh through its signed 1-based point ids.
    /// </summary>
    public class Cycle
    {
        public Cycle(string name, int[] points)
        {
            Name = name;
            Points = points;
        }

        public string Name { get; }

        public int[] Points { get; }
    }
}
