namespace s4sisigui
{
    /// <summary>
    /// The spline solver calculator factory of an optimiser's calculator sets; its calculators run their
    /// UI work through the dispatcher it is handed. Nothing calls a member of it.
    /// </summary>
    public class SplineSolverFactory
    {
        private readonly S4.SignalNetwork.Objects.Interfaces.IUiThreadDispatcher dispatcher;

        public SplineSolverFactory(S4.SignalNetwork.Objects.Interfaces.IUiThreadDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }
    }
}
