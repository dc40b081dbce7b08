namespace s4dtg
{
    /// <summary>
    /// The drawing quality of a scene node: prod draws fast, dbg smooths edges and scaled images.
    /// </summary>
    public enum RenderQuality
    {
        prod,
        dbg,
    }
}
