namespace s4gco
{
    /// <summary>
    /// Makes modal host controllers on the dialog factory's host windows, with positions kept in
    /// the position settings.
    /// </summary>
    public class ModalHostControllerFactory : IModalHostControllerFactory
    {
        private readonly s4gi.ModalHostFactoryBase hostFactory;
        private readonly IPositionSettings positions;

        public ModalHostControllerFactory(s4gi.ModalHostFactoryBase hostFactory, IPositionSettings positions)
        {
            this.hostFactory = hostFactory;
            this.positions = positions;
        }

        public IModalHostController Create(ModalHostSettings settings)
        {
            return new ModalHostController(hostFactory.CreateModalHost(), positions, settings);
        }

        public IModalHostController CreateWindow(ModalHostSettings settings)
        {
            return new ModalHostController(hostFactory.CreateVerticallyResizableHost(), positions, settings);
        }

        public IModalHostController CreateToolWindow(ModalHostSettings settings)
        {
            return new ModalHostController(hostFactory.CreateResizableHost(), positions, settings);
        }
    }
}
