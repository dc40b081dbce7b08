namespace s4fgwi
{
    /// <summary>
    /// Makes the view of the Paused mode's optimisation window (OptimizationRunner's other model).
    /// </summary>
    public class ColorSchemes : s4fgi.IDrarovoOptimizerViewFactory
    {
        public static readonly ColorSchemes Default = new ColorSchemes();

        public s4fgi.IOptimizerView CreateView()
        {
            return new OptimizerView();
        }
    }
}
