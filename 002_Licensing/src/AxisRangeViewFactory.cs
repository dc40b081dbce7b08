namespace Licensing
{
    /// <summary>
    /// Gives the side view the size of a level view's plot area, read anew on every call, so a side view kept in step
    /// with the level view follows its resizing.
    /// </summary>
    internal class AxisRangeViewFactory : IBoundsFactory
    {
        public IBoundsValues Create(LevelView view)
        {
            return new AxisRangeView(view);
        }

        private sealed class AxisRangeView : IBoundsValues
        {
            private readonly LevelView view;

            public AxisRangeView(LevelView view)
            {
                Validation.ArgumentGuard.ThrowIfNullNamed(view, "view");
                this.view = view;
            }

            public double Width => view.ChartArea.Width;

            public double Height => view.ChartArea.Height;
        }
    }
}
