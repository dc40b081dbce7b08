/*
 * Holds a source scene together with a toggle. The scene is exposed only through its IRefreshable4
 * view, and the toggle is set only by the constructor.
 */
namespace Licensing
{
    internal class PairedItem
    {
        private readonly SourceScene source;
        private IToggleable toggle;

        public PairedItem(SourceScene source, IToggleable toggle)
        {
            this.source = source;
            Toggle = toggle;
        }

        public IRefreshable4 Source => source;

        public IToggleable Toggle
        {
            get => toggle;
            private set => toggle = value;
        }

    }
}
