/*
 * Draws an angle symbol around its local origin: a base ray along +X, a ray at the set angle, and
 * an arc at half radius joining them. An exported factory creates one per call from a shared theme
 * manager. Changing the angle or the theme rebuilds the three lines and raises OnContentChanged.
 * The caller places the symbol by setting its layout offset.
 */
namespace Licensing {
    internal class AngleSymbolVisual : s4dtd.VisualBase, IScalarItem, IExtendedHandle, IBackground, s4dtg.IChartElement, System.IDisposable {
        private const double LineWidth = 0.0004;
        private readonly int zOrder;
        private const double Radius = 0.004;
        private readonly s4dti.ThemeManager themeManager;
        /// <summary>
        /// Stored in radians and measured counter-clockwise from the base ray by the cosine/sine
        /// construction below.
        /// </summary>
        private double angleRadians;
        private s4dti.IPaint color;
        private System.Collections.Generic.List<s4dtg.IDrawable> shapes = new System.Collections.Generic.List<s4dtg.IDrawable>();
        public AngleSymbolVisual(s4dti.ThemeManager themeManager, int zOrder, double angleRadians) {
            if ((object)themeManager == null) {
                throw new System.ArgumentNullException("themeManager");
            }

            this.themeManager = themeManager;
            this.zOrder = zOrder;
            this.angleRadians = angleRadians;
            this.themeManager.ThemeChanged += new System.Action(Refresh);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(OnThemeChanged);
            Refresh();
        }

        public override int Depth {
            get {
                return zOrder;
            }
        }

        public override System.Collections.Generic.ICollection<s4dtg.IDrawable> Lines {
            get {
                return shapes;
            }
        }

        public void Dispose() {
            themeManager.ThemeChanged -= new System.Action(Refresh);
            themeManager.ThemeIdsChanged -= new System.Action<System.Collections.Generic.List<long>>(OnThemeChanged);
        }

        public void Suspend() => IsVisible = false;

        public void Resume() => IsVisible = true;

        /// <summary>
        /// Setting the angle rebuilds all three lines at once.
        /// </summary>
        public double AngleRadians {
            get {
                return angleRadians;
            }
            set {
                angleRadians = value;
                Refresh();
            }
        }

        private void OnThemeChanged(System.Collections.Generic.List<long> changedIds) => Refresh();

        /// <summary>
        /// The colour must be set before BuildShapes, because every line reads it.
        /// </summary>
        private void Refresh() {
            color = themeManager.GetColor("Rigging_AngleColor");
            BuildShapes();
            base.OnContentChanged();
        }

        /// <summary>
        /// Both rays have length Radius, 0.004. For π/2 the angle ray ends at (0, 0.004).
        /// </summary>
        private void BuildShapes() {
            s4dtd.LineShape baseLine = CreateLine(new System.Collections.Generic.List<EventRunner.Point2D>(){EventRunner.Point2D.Zero(), new EventRunner.Point2D(1d, 0d) * Radius});
            s4dtd.LineShape angleLine = CreateLine(new System.Collections.Generic.List<EventRunner.Point2D>(){EventRunner.Point2D.Zero(), new EventRunner.Point2D(System.Math.Cos(angleRadians), System.Math.Sin(angleRadians)) * Radius});
            System.Collections.Generic.List<EventRunner.Point2D> arcPoints = new System.Collections.Generic.List<EventRunner.Point2D>();
            int index;
            double angle;
            s4dtd.LineShape arc;
            // Seventeen points run from 0 up to the full angle, so the arc ends on the angle
            // line. For 90 degrees the last point sits at 90 degrees. A zero
            // angle puts every point on the base line.
            for (index = 0; index <= 16; index++) {
                angle = index / 16d * angleRadians;
                // The arc radius is half of Radius, which is 0.002.
                arcPoints.Add(new EventRunner.Point2D(System.Math.Cos(angle), System.Math.Sin(angle)) * Radius * 0.5);
            }

            arc = CreateLine(arcPoints);
            shapes = new System.Collections.Generic.List<s4dtg.IDrawable>(){(s4dtg.IDrawable)baseLine, (s4dtg.IDrawable)angleLine, (s4dtg.IDrawable)arc};
        }

        /// <summary>
        /// The same width and colour apply to all three lines.
        /// </summary>
        private s4dtd.LineShape CreateLine(System.Collections.Generic.List<EventRunner.Point2D> points) => new s4dtd.LineShape((System.Collections.Generic.IEnumerable<EventRunner.Point2D>)points, color, LineWidth, default(s4dtg.FillMode), default(s4dtg.LineEnd));
    }

    /// <summary>
    /// Holds one theme manager and passes the caller's depth and starting angle to each new symbol.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class AngleSymbolVisualFactory : IItemFactory {
        private readonly s4dti.ThemeManager themeManager;
        public AngleSymbolVisualFactory(s4dti.ThemeManager themeManager) {
            this.themeManager = themeManager;
        }

        public IScalarItem Create(int zOrder, double angleRadians) => new AngleSymbolVisual(themeManager, zOrder, angleRadians);
    }
}
