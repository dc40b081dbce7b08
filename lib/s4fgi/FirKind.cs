namespace s4fgi
{
    /// <summary>
    /// The auto-splay view's choice of search (002's SystemKindMap maps it to s4soas.SolverKind):
    /// LinearPhase tries every splay (Exhaustive), MinimumPhase a subset (Proportional), None the
    /// greedy default (Tertiary).
    /// </summary>
    public enum FirKind
    {
        LinearPhase,
        None,
        MinimumPhase,
    }
}
