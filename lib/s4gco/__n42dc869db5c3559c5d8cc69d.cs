namespace s4gco
{
    /// <summary>
    /// Makes modal host controllers: a fixed-size, a vertically resizable or a resizable host
    /// window from the dialog factory, with positions kept in the position settings.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public class __n42dc869db5c3559c5d8cc69d
    {
        private readonly s4gi.ModalHostFactoryBase hostFactory;
        private readonly IPositionSettings positions;

        public __n42dc869db5c3559c5d8cc69d(s4gi.ModalHostFactoryBase hostFactory, IPositionSettings positions)
        {
            this.hostFactory = hostFactory;
            this.positions = positions;
        }

        public ModalHostController __n5af0acca57065538ce20fc86(WindowInfo info)
        {
            return new ModalHostController(hostFactory.CreateModalHost(), positions, info);
        }

        public ModalHostController __nd3bff2f46df9d97c71c9e1e2(WindowInfo info)
        {
            return new ModalHostController(hostFactory.CreateVerticallyResizableHost(), positions, info);
        }

        public ModalHostController __n216a6bbd2653609466e44d1a(WindowInfo info)
        {
            return new ModalHostController(hostFactory.CreateResizableHost(), positions, info);
        }
    }
}
