namespace s4dtg
{
    /// <summary>
    /// The coordinate system of a scene node's points and the units of its sizes (020 calls it
    /// RenderContext): Data is world units through the node's mapping, Pixel screen pixels, Physical
    /// metres on the page or screen. The order (0, 1, 2) is the one
    /// 002's numbered uses take.
    /// </summary>
    public enum Alignment2
    {
        Data,
        Physical,
        Pixel,
    }
}
