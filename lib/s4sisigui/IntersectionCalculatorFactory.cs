namespace s4sisigui
{
    /// <summary>
    /// The intersection calculator factory of an optimiser's calculator sets; its calculators run their
    /// UI work through the dispatcher it is handed. Nothing calls a member of it.
    /// </summary>
    public class IntersectionCalculatorFactory : IIntersectionCalculatorFactory
    {
        private readonly S4.SignalNetwork.Objects.Interfaces.IUiThreadDispatcher dispatcher;

        public IntersectionCalculatorFactory(S4.SignalNetwork.Objects.Interfaces.IUiThreadDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }
    }
}
