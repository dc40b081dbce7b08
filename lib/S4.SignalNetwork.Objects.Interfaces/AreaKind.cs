namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// What the optimisation aims for in an area (002 calls it AreaType; the editor's captions: "SPL", "Silent", "Don't Care").
    /// </summary>
    public enum AreaKind
    {
        /// <summary>A target level ("SPL").</summary>
        Audience,
        /// <summary>As little sound as can be ("Silent").</summary>
        NonAudience,
        /// <summary>Not taken into account ("Don't Care").</summary>
        Excluded
    }
}
