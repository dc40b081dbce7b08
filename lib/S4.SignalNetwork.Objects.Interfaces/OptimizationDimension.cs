namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Whether an optimisation works in the plane or in space (the optimiser window's two titles).
    /// </summary>
    public enum OptimizationDimension
    {
        /// <summary>In the plane.</summary>
        shlw,
        /// <summary>In space.</summary>
        shlx
    }
}
