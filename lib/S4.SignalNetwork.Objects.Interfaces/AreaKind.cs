namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// What the optimisation aims for in an area (the editor's captions: "SPL", "Silent", "Don't Care").
    /// </summary>
    public enum AreaKind
    {
        /// <summary>A target level ("SPL").</summary>
        mobg,
        /// <summary>As little sound as can be ("Silent").</summary>
        mobh,
        /// <summary>Not taken into account ("Don't Care").</summary>
        mobi
    }
}
