namespace s4dtg
{
    /// <summary>
    /// The coordinate system of a scene node's points and the units of its sizes (020 calls it
    /// RenderContext): Data is world units through the node's mapping, Pixel screen pixels, Physical
    /// metres on the page or screen.
    /// </summary>
    public enum Alignment2
    {
        Data,
        Pixel,
        Physical,
    }
}
