namespace s4fgwi
{
    /// <summary>
    /// Makes the view of the FIRmaker optimisation window (OptimizationRunner's FIR model).
    /// </summary>
    public class WinFormsFirOptimizerViewFactory : s4fgi.IFirOptimizerViewFactory
    {
        public static readonly WinFormsFirOptimizerViewFactory Instance = new WinFormsFirOptimizerViewFactory();

        public s4fgi.IOptimizerView CreateView()
        {
            return new OptimizerView();
        }
    }
}
