namespace s4sisigui
{
    /// <summary>
    /// The load calculator factory of an optimiser's calculator sets; its calculators run their
    /// UI work through the dispatcher it is handed. Nothing calls a member of it.
    /// </summary>
    public class LoadCalculatorFactory : ILoadCalculatorFactory
    {
        private readonly S4.SignalNetwork.Objects.Interfaces.IUiThreadDispatcher dispatcher;

        public LoadCalculatorFactory(S4.SignalNetwork.Objects.Interfaces.IUiThreadDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }
    }
}
