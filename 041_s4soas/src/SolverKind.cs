namespace s4soas
{
    /// <summary>
    /// Selects which search algorithm a strategy factory returns.
    /// </summary>
    public enum SolverKind
    {
        Primary,
        Secondary,
        Tertiary
    }
}
