namespace s4soas
{
    /// <summary>
    /// Selects which search algorithm a strategy factory returns.
    /// </summary>
    public enum SolverKind
    {
        /// <summary>ExhaustiveSpacer.</summary>
        Exhaustive,
        /// <summary>SubsetSearch.</summary>
        Proportional,
        /// <summary>GreedySpacer, which SpacerFactory also returns for any other value.</summary>
        Tertiary
    }
}
