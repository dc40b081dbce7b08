namespace Licensing
{
    /// <summary>
    /// Exposes one visual collection under two views. AsState casts it and throws
    /// InvalidCastException if it does not implement PointerInfo.
    /// </summary>
    class ModeHostAdapter : IResourceProvider
    {
        private readonly Canvas2D.IVisualCollection visuals;
        public ModeHostAdapter(Canvas2D.IVisualCollection visuals)
        {
            this.visuals = visuals;
        }
        public s4dtg.PointerInfo AsState()
        {
            return (s4dtg.PointerInfo)visuals;
        }
        public Canvas2D.IVisualCollection Source()
        {
            return visuals;
        }
    }
}
