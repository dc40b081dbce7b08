namespace s4fgwi
{
    /// <summary>
    /// Makes the view of the FIRmaker optimisation window (OptimizationRunner's FIR model).
    /// </summary>
    public class GuiDefaults : s4fgi.IFirOptimizerViewFactory
    {
        public static readonly GuiDefaults Instance = new GuiDefaults();

        public s4fgi.IOptimizerView CreateView()
        {
            return new OptimizerView();
        }
    }
}
