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
        public CanvasTheme.PointerInfo AsState()
        {
            return (CanvasTheme.PointerInfo)visuals;
        }
        public Canvas2D.IVisualCollection Source()
        {
            return visuals;
        }
    }
}
