namespace S4.Core.Data.Objects
{
    /// <summary>
    /// The journal state object of a store; PropertyStore starts a new one on each load and save.
    /// </summary>
    public class JournalState
    {
    }
}
