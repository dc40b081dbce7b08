namespace s4fgwi
{
    /// <summary>
    /// Makes the view of the Paused mode's optimisation window (OptimizationRunner's other model).
    /// </summary>
    public class WinFormsDrarovoOptimizerViewFactory : s4fgi.IDrarovoOptimizerViewFactory
    {
        public static readonly WinFormsDrarovoOptimizerViewFactory Default = new WinFormsDrarovoOptimizerViewFactory();

        public s4fgi.IOptimizerView CreateView()
        {
            return new OptimizerView();
        }
    }
}
