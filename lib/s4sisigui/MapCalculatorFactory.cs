namespace s4sisigui
{
    /// <summary>
    /// The map calculator factory of an optimiser's calculator sets; its calculators run their
    /// UI work through the dispatcher it is handed. Nothing calls a member of it.
    /// </summary>
    public class MapCalculatorFactory : IMapCalculatorFactory
    {
        private readonly S4.SignalNetwork.Objects.Interfaces.IUiThreadDispatcher dispatcher;

        public MapCalculatorFactory(S4.SignalNetwork.Objects.Interfaces.IUiThreadDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }
    }
}
