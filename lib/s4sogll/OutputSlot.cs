namespace s4sogll
{
    /// <summary>
    /// One output of a cabinet's signal path in a GLL project, by its name; outputs that no input
    /// feeds are named with the "noinput" prefix.
    /// </summary>
    public class OutputSlot
    {
        public OutputSlot(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
