namespace s4soas
{
    /// <summary>
    /// Phase of a search, reported by ISearchContext.Status.
    /// </summary>
    public enum SearchPhase
    {
        Initial = 0,
        Sampling = 1,
        Refining = 2,
        Final = 3
    }
}
