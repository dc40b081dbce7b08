namespace eaba
{
    /// <summary>
    /// A box-count limit of a GLL line-array system: the frame it holds for (Name, the frame key), whether it is the
    /// most or the fewest boxes that frame may carry, and the count.
    /// </summary>
    public class ElementEntry : uupg
    {
        public enum LimitKind
        {
            MaxBoxes,
            MinBoxes
        }

        public ElementEntry(string frameName, LimitKind kind, int value)
        {
            Name = frameName;
            Kind = kind;
            Value = value;
        }

        public LimitKind Kind { get; }

        public int Value { get; }
    }
}
