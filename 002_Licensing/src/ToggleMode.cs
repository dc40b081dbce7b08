namespace Licensing
{
    public enum ToggleMode
    {
        /// <summary>
        /// Basic is 0, so it is the default value.
        /// </summary>
        Basic,
        Free
    }
}
