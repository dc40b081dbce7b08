namespace Licensing
{
    public enum ToggleMode
    {
        /// <summary>
        /// Off is 0, so it is the default value.
        /// </summary>
        Off,
        On
    }
}
