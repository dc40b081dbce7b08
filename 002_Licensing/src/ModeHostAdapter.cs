namespace Licensing
{
    /// <summary>
    /// Exposes one visual collection under two views. AsState casts it and throws
    /// InvalidCastException if it does not implement ILevelListener.
    /// </summary>
    class ModeHostAdapter : IResourceProvider
    {
        private readonly Canvas2D.IVisualCollection visuals;
        public ModeHostAdapter(Canvas2D.IVisualCollection visuals)
        {
            this.visuals = visuals;
        }
        public CanvasTheme.ILevelListener AsState()
        {
            return (CanvasTheme.ILevelListener)visuals;
        }
        public Canvas2D.IVisualCollection Source()
        {
            return visuals;
        }
    }
}
