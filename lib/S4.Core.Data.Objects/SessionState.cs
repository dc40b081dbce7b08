namespace S4.Core.Data.Objects
{
    /// <summary>
    /// The state object of a store's session; PropertyStore starts a new one on each load and save.
    /// </summary>
    public class SessionState
    {
    }
}
