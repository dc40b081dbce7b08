namespace eaba
{
    /// <summary>
    /// An item of a GLL system's lists (a box type, a filter, a connection ...), found in its list by its Name.
    /// </summary>
    public abstract class uupg
    {
        public string Name { get; set; } = "";
    }
}
