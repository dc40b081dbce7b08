namespace s4lo
{
    /// <summary>
    /// Creates an empty instance of a registered type for loading to fill in.
    /// </summary>
    public delegate IPersistable ColorFactoryDelegate();
}
