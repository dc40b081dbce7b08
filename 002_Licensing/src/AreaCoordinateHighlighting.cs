/*
 * Draws chart overlays for an editable area segment and a reference height on the vertical axis.
 * The overlays include dimension arrows from the axes, distance arrows and angle symbols from the
 * reference point, an arrow alongside the area, text labels at its two ends and a small marked
 * reference dot. Exported factories hold injected dependencies and pass them to each visual they
 * create. Each visual subscribes in its constructor to theme, scale, area or reference-point
 * events, rebuilds its shapes, labels or positions when they fire, and calls OnContentChanged so
 * the host redraws. Dispose removes the same handlers, and the coordinate overlay also disposes
 * the arrows and angle symbols it obtained.
 */
namespace Licensing {
    /// <summary>
    /// Every overlay it creates gets the same length-indicator factory, angle-symbol factory,
    /// feature factory and scaling source from construction. Only the reference point, area, theme
    /// manager and layer info change from call to call.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class CoordinateHighlightingFactory : IRecordBuilder {
        private readonly IFeatureFactory featureFactory;
        private readonly IPairSource lengthIndicatorFactory;
        private readonly IItemFactory angleSymbolFactory;
        private readonly IMotionInput scalingFactors;
        public CoordinateHighlightingFactory(IFeatureFactory featureFactory, IPairSource lengthIndicatorFactory, IItemFactory angleSymbolFactory, IMotionInput scalingFactors) {
            this.featureFactory = featureFactory;
            this.lengthIndicatorFactory = lengthIndicatorFactory;
            this.angleSymbolFactory = angleSymbolFactory;
            this.scalingFactors = scalingFactors;
        }

        public IBackground Create(IDelayHandler referencePoint, IEditableItem area, s4dti.ThemeManager themeManager, IIntMap layerInfo) => new AreaCoordinateHighlighting(referencePoint, area, featureFactory, themeManager, layerInfo, lengthIndicatorFactory, angleSymbolFactory, scalingFactors);
    }

    /// <summary>
    /// Puts two text labels, built from the resource's Name and Path, just below the area's start
    /// and end points. They are visible only while the side-view settings show audience indicators,
    /// and they turn bold while the highlighted object equals the area's tag.
    /// </summary>
    internal class AudienceAreaFrontBackLabels : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, System.IDisposable {
        private const double TextHeight = 0.00238125;
        /// <summary>
        /// This is the base vertical gap between a label and its point, and it is multiplied by
        /// ScaleX. With ScaleX 2 the gap becomes 0.006.
        /// </summary>
        private const double LabelOffset = 0.003;
        private readonly IEditableItem area;
        private readonly IValueHolder3 highlightedObject;
        private readonly INamedResource labelTexts;
        private readonly int zOrder;
        private readonly IMotionInput scalingFactors;
        private readonly IStatusReader sideViewSettings;
        private readonly s4dti.ThemeManager themeManager;
        private s4dtd.TextLabel backLabel;
        private s4dtd.TextLabel frontLabel;
        /// <summary>
        /// Caches the last highlight state so OnHighlightedObjectChanged can compare old and new
        /// and skip redraws when nothing changed.
        /// </summary>
        private bool isHighlighted;
        private readonly System.Collections.Generic.List<s4dtg.ILabel> labels = new System.Collections.Generic.List<s4dtg.ILabel>();
        public AudienceAreaFrontBackLabels(INamedResourceFactory labelTextsFactory, IEditableItem area, s4dti.ThemeManager themeManager, IIntMap layerInfo, IValueHolder3 highlightedObject, IMotionInput scalingFactors, IStatusReader sideViewSettings) {
            PointUnit = default(s4dtg.Alignment2);
            // Every argument is checked before any field is stored or any handler is attached. A
            // throw here therefore leaves no subscriptions behind.
            if (labelTextsFactory == null) {
                throw new System.ArgumentNullException("audienceAreaFrontBackLabelsFactory");
            }
            else if (area == null) {
                throw new System.ArgumentNullException("area");
            }
            else if ((object)themeManager == null) {
                throw new System.ArgumentNullException("themeManager");
            }
            else if (layerInfo == null) {
                throw new System.ArgumentNullException("layerInfo");
            }
            else if (highlightedObject == null) {
                throw new System.ArgumentNullException("highlightedObject");
            }
            else if (scalingFactors == null) {
                throw new System.ArgumentNullException("scalingFactors");
            }
            else if (sideViewSettings == null) {
                throw new System.ArgumentNullException("sideViewSettings");
            }
            this.area = area;
            this.themeManager = themeManager;
            this.highlightedObject = highlightedObject;
            this.scalingFactors = scalingFactors;
            this.sideViewSettings = sideViewSettings;
            // The depth is read once here. Later changes to the layer map do not move this visual.
            zOrder = layerInfo.Dimension3100;
            // This object opens the resource and owns it: Dispose unsubscribes from it and
            // disposes it. Its Released event is used below as the signal to reread the texts.
            labelTexts = labelTextsFactory.OpenResource(this.area);
            // Dispose removes each of these handlers with a new delegate for the same method and
            // target. Delegate equality treats that as the same handler, so removal works.
            labelTexts.Released += new System.Action(UpdateTexts);
            this.area.StateChanged += new System.Action<ItemState2>(OnAreaStateChanged);
            this.themeManager.ThemeChanged += new System.Action(UpdateColors);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(OnThemeChanged);
            this.highlightedObject.ValueChanged += new System.Action<object>(OnHighlightedObjectChanged);
            this.scalingFactors.ScaleXChanged += new System.Action(UpdatePositions);
            this.sideViewSettings.AudienceIndicatorsChanged += new System.Action(UpdateVisibility);
            // The order matters. UpdateHighlighted runs before CreateLabels so the labels are
            // created with the correct bold flag. CreateLabels must run before UpdatePositions,
            // which writes to the two label fields.
            UpdateVisibility();
            UpdateHighlighted();
            CreateLabels();
            UpdatePositions();
        }

        private void UpdateVisibility() => IsVisible = sideViewSettings.ShowAudienceIndicators;

        public override int Depth {
            get {
                return zOrder;
            }
        }

        public override System.Collections.Generic.ICollection<s4dtg.ILabel> Labels {
            get {
                return labels;
            }
        }

        public void Dispose() {
            labelTexts.Released -= new System.Action(UpdateTexts);
            area.StateChanged -= new System.Action<ItemState2>(OnAreaStateChanged);
            themeManager.ThemeChanged -= new System.Action(UpdateColors);
            themeManager.ThemeIdsChanged -= new System.Action<System.Collections.Generic.List<long>>(OnThemeChanged);
            highlightedObject.ValueChanged -= new System.Action<object>(OnHighlightedObjectChanged);
            scalingFactors.ScaleXChanged -= new System.Action(UpdatePositions);
            sideViewSettings.AudienceIndicatorsChanged -= new System.Action(UpdateVisibility);
            labelTexts.Dispose();
        }

        /// <summary>
        /// Both labels start at the origin and are moved by UpdatePositions. The list is filled
        /// once, and later updates change the same two label objects in place.
        /// </summary>
        private void CreateLabels() {
            frontLabel = CreateLabel(labelTexts.Name, s4dtg.LabelPosition.clctr);
            backLabel = CreateLabel(labelTexts.Path, s4dtg.LabelPosition.clctr);
            labels.AddRange((System.Collections.Generic.IEnumerable<s4dtg.ILabel>)new System.Collections.Generic.List<s4dtg.ILabel>(){(s4dtg.ILabel)frontLabel, (s4dtg.ILabel)backLabel});
        }

        /// <summary>
        /// Compares the current highlighted value with the area's tag using ==.
        /// </summary>
        private void UpdateHighlighted() => isHighlighted = highlightedObject.Value == area.Tag;

        /// <summary>
        /// Bold is toggled and a redraw raised only when the highlight state flips. A new
        /// highlighted value that leaves this area un-highlighted changes nothing.
        /// </summary>
        private void OnHighlightedObjectChanged(object value) {
            bool wasHighlighted = isHighlighted;
            UpdateHighlighted();
            if (wasHighlighted != isHighlighted) {
                frontLabel.Bold = isHighlighted;
                backLabel.Bold = isHighlighted;
                base.OnContentChanged();
            }
        }

        /// <summary>
        /// The colour is fetched from the theme on every call, so after a theme change both labels
        /// take the current MeasureTextColor.
        /// </summary>
        private void UpdateColors() {
            frontLabel.Color = GetTextColor();
            backLabel.Color = GetTextColor();
            base.OnContentChanged();
        }

        /// <summary>
        /// The list of changed ids is ignored, so any id change recolours both labels.
        /// </summary>
        private void OnThemeChanged(System.Collections.Generic.List<long> changedIds) => UpdateColors();

        /// <summary>
        /// Runs when the label resource raises Released and rereads both texts from it.
        /// </summary>
        private void UpdateTexts() {
            frontLabel.Text = labelTexts.Name;
            backLabel.Text = labelTexts.Path;
            base.OnContentChanged();
        }

        /// <summary>
        /// For example, with ScaleX 1 and a start point of (1, 2), the front label goes to (1,
        /// 1.997). The back label is shifted the same way from the end point, and only Y changes.
        /// </summary>
        private void UpdatePositions() {
            double offset = LabelOffset * scalingFactors.ScaleX;
            frontLabel.Position = area.StartPoint - new EventRunner.Point2D(0d, offset);
            backLabel.Position = area.EndPoint - new EventRunner.Point2D(0d, offset);
            base.OnContentChanged();
        }

        /// <summary>
        /// Every area state change repositions the labels. Unlike AreaCoordinateHighlighting, no
        /// state is filtered out.
        /// </summary>
        private void OnAreaStateChanged(ItemState2 state) => UpdatePositions();

        private s4dtd.TextLabel CreateLabel(string text, s4dtg.LabelPosition position) => new s4dtd.TextLabel(text, EventRunner.Point2D.Zero(), GetTextColor(), TextHeight, position, false, default(s4dtg.Justification), isHighlighted, false, 0);

        private s4dti.IPaint GetTextColor() => themeManager.GetColor("MeasureTextColor");
    }

    /// <summary>
    /// Holds the shared label-text factory, highlight holder, scaling source and side-view
    /// settings. Each call creates a label pair for one area.
    /// </summary>
    internal class AudienceAreaFrontBackLabelsFactory : IRecordFactory {
        private readonly INamedResourceFactory labelTextsFactory;
        private readonly IValueHolder3 highlightedObject;
        private readonly IMotionInput scalingFactors;
        private readonly IStatusReader sideViewSettings;
        public AudienceAreaFrontBackLabelsFactory(INamedResourceFactory labelTextsFactory, IValueHolder3 highlightedObject, IMotionInput scalingFactors, IStatusReader sideViewSettings) {
            this.labelTextsFactory = labelTextsFactory;
            this.highlightedObject = highlightedObject;
            this.scalingFactors = scalingFactors;
            this.sideViewSettings = sideViewSettings;
        }

        public IBackground Create(IEditableItem area, s4dti.ThemeManager themeManager, IIntMap layerInfo) => new AudienceAreaFrontBackLabels(labelTextsFactory, area, themeManager, layerInfo, highlightedObject, scalingFactors, sideViewSettings);
    }

    /// <summary>
    /// Draws dimension geometry for one area against the reference height (0,
    /// referencePoint.Amount). Per end point it draws X and Z arrows from the axes, a distance
    /// arrow and an angle symbol at the reference point, and a thin reference line. It also draws
    /// an arrow parallel to the area and the area's own angle. Feature flags decide which of these
    /// appear.
    /// </summary>
    internal class AreaCoordinateHighlighting : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, System.IDisposable {
        private const double LengthIndicatorOffset = 0.006;
        private readonly IItemFactory angleSymbolFactory;
        private readonly IEditableItem area;
        /// <summary>
        /// The flags are built per area. They choose which children are resumed and which reference
        /// lines are in Lines.
        /// </summary>
        private readonly IFeatureFlags features;
        private readonly int zOrder;
        private readonly IPairSource lengthIndicatorFactory;
        private readonly IDelayHandler referencePoint;
        private readonly IMotionInput scalingFactors;
        private readonly s4dti.ThemeManager themeManager;
        private IScalarItem areaAngleSymbol;
        private IPairedItem areaLengthIndicator;
        private s4dtd.LineShape endReferenceLine;
        private IScalarItem endAngleSymbol;
        private IPairedItem endXIndicator;
        private IPairedItem endDistanceIndicator;
        private IPairedItem endZIndicator;
        private s4dtd.LineShape startReferenceLine;
        private IScalarItem startAngleSymbol;
        private IPairedItem startXIndicator;
        private IPairedItem startDistanceIndicator;
        private IPairedItem startZIndicator;
        /// <summary>
        /// Holds the ten child visuals, added once in CreateVisuals and never replaced.
        /// </summary>
        private readonly System.Collections.Generic.List<s4dtg.IChartElement> visuals = new System.Collections.Generic.List<s4dtg.IChartElement>();
        /// <summary>
        /// Holds the reference lines currently drawn. UpdateShapes clears and refills this same
        /// list, so Lines always returns one instance.
        /// </summary>
        private readonly System.Collections.Generic.List<s4dtg.IDrawable> shapes = new System.Collections.Generic.List<s4dtg.IDrawable>();
        public AreaCoordinateHighlighting(IDelayHandler referencePoint, IEditableItem area, IFeatureFactory featureFactory, s4dti.ThemeManager themeManager, IIntMap layerInfo, IPairSource lengthIndicatorFactory, IItemFactory angleSymbolFactory, IMotionInput scalingFactors) {
            PointUnit = default(s4dtg.Alignment2);
            if (referencePoint == null) {
                throw new System.ArgumentNullException("referencePoint");
            }
            else if (area == null) {
                throw new System.ArgumentNullException("area");
            }
            else if (featureFactory == null) {
                throw new System.ArgumentNullException("audienceAreaCoordinateHighlightingFactory");
            }
            else if ((object)themeManager == null) {
                throw new System.ArgumentNullException("themeManager");
            }
            else if (layerInfo == null) {
                throw new System.ArgumentNullException("layerInfo");
            }
            else if (lengthIndicatorFactory == null) {
                throw new System.ArgumentNullException("lengthIndicatorVisuFactory");
            }
            else if (angleSymbolFactory == null) {
                throw new System.ArgumentNullException("angleSymbolVisuFactory");
            }
            else if (scalingFactors == null) {
                throw new System.ArgumentNullException("scalingFactors");
            }
            this.referencePoint = referencePoint;
            this.area = area;
            // The flags object is created from the area before any handler is attached to it.
            features = featureFactory.CreateFeatures(this.area);
            this.themeManager = themeManager;
            this.lengthIndicatorFactory = lengthIndicatorFactory;
            this.angleSymbolFactory = angleSymbolFactory;
            this.scalingFactors = scalingFactors;
            // A scale change reruns the full geometry, because the offset of the parallel area
            // arrow depends on ScaleX.
            this.scalingFactors.ScaleXChanged += new System.Action(UpdateAll);
            zOrder = layerInfo.Dimension5600;
            this.area.StateChanged += new System.Action<ItemState2>(this.OnAreaStateChanged);
            this.themeManager.ThemeChanged += new System.Action(UpdateReferenceLines);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(this.OnThemeChanged);
            this.referencePoint.AmountChanged += new System.Action<double>(this.OnReferencePointChanged);
            // Any of these ten flag events goes through UpdateFeatures. It recomputes the
            // visibility of every child and the reference-line set, whichever flag changed.
            features.SnapChanged += new System.Action(UpdateFeatures);
            features.GridChanged += new System.Action(UpdateFeatures);
            features.PositionLocked += new System.Action(UpdateFeatures);
            features.PlaybackChanged += new System.Action(UpdateFeatures);
            features.LoopChanged += new System.Action(UpdateFeatures);
            features.MuteChanged += new System.Action(UpdateFeatures);
            features.SoloChanged += new System.Action(UpdateFeatures);
            features.VisibilityChanged += new System.Action(UpdateFeatures);
            features.ExpandChanged += new System.Action(UpdateFeatures);
            features.SelectionChanged += new System.Action(UpdateFeatures);
            // CreateVisuals must come first, because UpdateAll writes to the indicator fields.
            // UpdateFeatures then applies visibility to the positioned children.
            CreateVisuals();
            UpdateAll();
            UpdateFeatures();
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

        public override System.Collections.Generic.ICollection<s4dtg.IChartElement> Children {
            get {
                return visuals;
            }
        }

        /// <summary>
        /// Handlers are removed first, so no update runs on children that are being disposed. The
        /// reference lines are plain shapes and are not disposed.
        /// </summary>
        public void Dispose() {
            area.StateChanged -= new System.Action<ItemState2>(this.OnAreaStateChanged);
            themeManager.ThemeChanged -= new System.Action(UpdateReferenceLines);
            themeManager.ThemeIdsChanged -= new System.Action<System.Collections.Generic.List<long>>(this.OnThemeChanged);
            referencePoint.AmountChanged -= new System.Action<double>(this.OnReferencePointChanged);
            features.SnapChanged -= new System.Action(UpdateFeatures);
            features.GridChanged -= new System.Action(UpdateFeatures);
            features.PositionLocked -= new System.Action(UpdateFeatures);
            features.PlaybackChanged -= new System.Action(UpdateFeatures);
            features.LoopChanged -= new System.Action(UpdateFeatures);
            features.MuteChanged -= new System.Action(UpdateFeatures);
            features.SoloChanged -= new System.Action(UpdateFeatures);
            features.VisibilityChanged -= new System.Action(UpdateFeatures);
            features.ExpandChanged -= new System.Action(UpdateFeatures);
            features.SelectionChanged -= new System.Action(UpdateFeatures);
            scalingFactors.ScaleXChanged -= new System.Action(UpdateAll);
            this.DisposeChildren();
        }

        /// <summary>
        /// Each cast requires that the factory's product implement IDisposable. ArrowVisual and
        /// AngleSymbolVisual both do; any other type would raise InvalidCastException here.
        /// </summary>
        private void DisposeChildren() {
            ((System.IDisposable)areaAngleSymbol).Dispose();
            ((System.IDisposable)areaLengthIndicator).Dispose();
            ((System.IDisposable)endAngleSymbol).Dispose();
            ((System.IDisposable)endXIndicator).Dispose();
            ((System.IDisposable)endDistanceIndicator).Dispose();
            ((System.IDisposable)endZIndicator).Dispose();
            ((System.IDisposable)startAngleSymbol).Dispose();
            ((System.IDisposable)startXIndicator).Dispose();
            ((System.IDisposable)startDistanceIndicator).Dispose();
            ((System.IDisposable)startZIndicator).Dispose();
        }

        private void UpdateFeatures() {
            UpdateVisualVisibility();
            UpdateShapes();
            base.OnContentChanged();
        }

        /// <summary>
        /// The start line follows LockPosition and the end line follows Soloed. These are the same
        /// flags that show the start and end angle symbols in UpdateVisualVisibility, so each angle
        /// appears together with its line.
        /// </summary>
        private void UpdateShapes() {
            shapes.Clear();
            if (features.LockPosition) {
                shapes.Add((s4dtg.IDrawable)startReferenceLine);
            }

            if (features.Soloed) {
                shapes.Add((s4dtg.IDrawable)endReferenceLine);
            }
        }

        /// <summary>
        /// The lines are rebuilt rather than edited, taking the current reference height, end
        /// points and theme colour. UpdateShapes must run afterwards, because shapes still holds
        /// the old line objects.
        /// </summary>
        private void UpdateReferenceLines() {
            EventRunner.Point2D reference = new EventRunner.Point2D(0d, referencePoint.Amount);
            startReferenceLine = CreateLine(reference, area.StartPoint);
            endReferenceLine = CreateLine(reference, area.EndPoint);
            UpdateShapes();
            base.OnContentChanged();
        }

        /// <summary>
        /// The reference lines start at the origin as placeholders. UpdateAll replaces them once
        /// the geometry is known.
        /// </summary>
        private void CreateVisuals() {
            startXIndicator = lengthIndicatorFactory.Create(zOrder);
            startZIndicator = lengthIndicatorFactory.Create(zOrder);
            startDistanceIndicator = lengthIndicatorFactory.Create(zOrder);
            startAngleSymbol = angleSymbolFactory.Create(zOrder, 0d);
            endXIndicator = lengthIndicatorFactory.Create(zOrder);
            endZIndicator = lengthIndicatorFactory.Create(zOrder);
            endDistanceIndicator = lengthIndicatorFactory.Create(zOrder);
            endAngleSymbol = angleSymbolFactory.Create(zOrder, 0d);
            startReferenceLine = CreateLine(EventRunner.Point2D.Zero(), EventRunner.Point2D.Zero());
            endReferenceLine = CreateLine(EventRunner.Point2D.Zero(), EventRunner.Point2D.Zero());
            areaLengthIndicator = lengthIndicatorFactory.Create(zOrder);
            areaAngleSymbol = angleSymbolFactory.Create(zOrder, 0d);
            visuals.Add((s4dtg.IChartElement)startXIndicator);
            visuals.Add((s4dtg.IChartElement)startZIndicator);
            visuals.Add((s4dtg.IChartElement)startDistanceIndicator);
            visuals.Add((s4dtg.IChartElement)startAngleSymbol);
            visuals.Add((s4dtg.IChartElement)endXIndicator);
            visuals.Add((s4dtg.IChartElement)endZIndicator);
            visuals.Add((s4dtg.IChartElement)endDistanceIndicator);
            visuals.Add((s4dtg.IChartElement)endAngleSymbol);
            visuals.Add((s4dtg.IChartElement)areaLengthIndicator);
            visuals.Add((s4dtg.IChartElement)areaAngleSymbol);
        }

        private void OnReferencePointChanged(double amount) => UpdateAll();

        /// <summary>
        /// Geometry runs before the lines. Both read the same reference amount and area points, so
        /// one call leaves everything consistent.
        /// </summary>
        private void UpdateAll() {
            UpdateGeometry();
            UpdateReferenceLines();
        }

        private void UpdateGeometry() {
            EventRunner.Point2D reference = new EventRunner.Point2D(0d, referencePoint.Amount);
            // The angle is measured at the reference point from the +X direction. For example,
            // with Amount 1 and a start point of (3, 5), Atan2(4, 3) gives about 0.927 rad, or
            // 53.1 degrees.
            double startAngle = System.Math.Atan2(area.StartPoint.Y - referencePoint.Amount, area.StartPoint.X);
            double endAngle = System.Math.Atan2(area.EndPoint.Y - referencePoint.Amount, area.EndPoint.X);
            // This is the direction from start to end. For example, from (0, 0) to (2, 2) it is
            // π/4.
            double areaAngle = System.Math.Atan2(area.EndPoint.Y - area.StartPoint.Y, area.EndPoint.X - area.StartPoint.X);
            // The X arrow runs horizontally from the vertical axis to the point, and the Z arrow
            // runs vertically from the horizontal axis. For a start point of (3, 5) these are (0,
            // 5) to (3, 5) and (3, 0) to (3, 5).
            startXIndicator.StartPoint = new EventRunner.Point2D(0d, area.StartPoint.Y);
            startXIndicator.EndPoint = area.StartPoint;
            startZIndicator.StartPoint = new EventRunner.Point2D(area.StartPoint.X, 0d);
            startZIndicator.EndPoint = area.StartPoint;
            startDistanceIndicator.StartPoint = reference;
            startDistanceIndicator.EndPoint = area.StartPoint;
            // Angle symbols are drawn around their local origin, and the frame offset moves that
            // origin onto the reference point.
            startAngleSymbol.Layout.Frame.Offset = reference;
            startAngleSymbol.AngleRadians = startAngle;
            endXIndicator.StartPoint = new EventRunner.Point2D(0d, area.EndPoint.Y);
            endXIndicator.EndPoint = area.EndPoint;
            endZIndicator.StartPoint = new EventRunner.Point2D(area.EndPoint.X, 0d);
            endZIndicator.EndPoint = area.EndPoint;
            endDistanceIndicator.StartPoint = reference;
            endDistanceIndicator.EndPoint = area.EndPoint;
            endAngleSymbol.Layout.Frame.Offset = reference;
            endAngleSymbol.AngleRadians = endAngle;
            // The vector (0, -0.006 × ScaleX) is passed through the Rotation2D built from the area
            // angle, and the same result is added to both area end points. This keeps the length
            // arrow alongside the area segment.
            EventRunner.Point2D offset = new Paths.Rotation2D(areaAngle).Apply(new EventRunner.Point2D(0d, -0.006 * scalingFactors.ScaleX));
            areaLengthIndicator.StartPoint = area.StartPoint + offset;
            areaLengthIndicator.EndPoint = area.EndPoint + offset;
            areaAngleSymbol.Layout.Frame.Offset = area.StartPoint;
            areaAngleSymbol.AngleRadians = areaAngle;
        }

        private void OnAreaStateChanged(ItemState2 state) {
            // Only the default state and Pending trigger a recompute. Every other state returns
            // without changes.
            if (state != default(ItemState2) && state != ItemState2.Pending) {
                return;
            }

            UpdateAll();
        }

        /// <summary>
        /// The list of changed ids is ignored, and the lines are rebuilt to pick up the new colour.
        /// </summary>
        private void OnThemeChanged(System.Collections.Generic.List<long> changedIds) => UpdateReferenceLines();

        private s4dti.IPaint GetLineColor() => themeManager.GetColor("ColorPlot");

        /// <summary>
        /// The colour is read once, when the line is built. That is why a theme change has to
        /// rebuild the lines rather than recolour them.
        /// </summary>
        private s4dtd.LineShape CreateLine(EventRunner.Point2D start, EventRunner.Point2D end) => new s4dtd.LineShape((System.Collections.Generic.IEnumerable<EventRunner.Point2D>)new EventRunner.Point2D[]{start, end}, GetLineColor(), 0.0001, default(s4dtg.FillMode), default(s4dtg.LineEnd));

        /// <summary>
        /// Each child is tied to exactly one flag. For example, the parallel area arrow shows only
        /// while Expanded is true.
        /// </summary>
        private void UpdateVisualVisibility() {
            SetVisible(features.SnapToGrid, (IExtendedHandle)startXIndicator);
            SetVisible(features.ShowGrid, (IExtendedHandle)startZIndicator);
            SetVisible(features.AutoPlay, (IExtendedHandle)startDistanceIndicator);
            SetVisible(features.LockPosition, (IExtendedHandle)startAngleSymbol);
            SetVisible(features.Looping, (IExtendedHandle)endXIndicator);
            SetVisible(features.Muted, (IExtendedHandle)endZIndicator);
            SetVisible(features.Visible, (IExtendedHandle)endDistanceIndicator);
            SetVisible(features.Soloed, (IExtendedHandle)endAngleSymbol);
            SetVisible(features.Expanded, (IExtendedHandle)areaLengthIndicator);
            SetVisible(features.Selectable, (IExtendedHandle)areaAngleSymbol);
        }

        /// <summary>
        /// True resumes the visual and returns early; false suspends it.
        /// </summary>
        private static void SetVisible(bool visible, IExtendedHandle visual) {
            if (visible == true) {
                visual.Resume();
                return;
            }

            visual.Suspend();
        }
    }

    /// <summary>
    /// Creates a warning indicator at the given position, passing along the shared theme manager,
    /// layer map and message handler.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class PointMarkerFactory : IItemLookup2 {
        private readonly s4dti.ThemeManager themeManager;
        private readonly IIntMap layerInfo;
        private readonly IMessageHandler messageHandler;
        public PointMarkerFactory(s4dti.ThemeManager themeManager, IIntMap layerInfo, IMessageHandler messageHandler) {
            this.themeManager = themeManager;
            this.layerInfo = layerInfo;
            this.messageHandler = messageHandler;
        }

        public IBackground Create(EventRunner.Point2D position) => new WarningIndicator(themeManager, layerInfo, position, messageHandler);
    }

    /// <summary>
    /// Draws a dimension arrow from StartPoint to EndPoint. It consists of the shaft, a
    /// perpendicular tick at each end, and a chevron whose tip sits on each end point. Its size
    /// follows ScaleX and its colour follows the theme.
    /// </summary>
    internal class ArrowVisual : s4dtd.VisualBase, IPairedItem, IExtendedHandle, IBackground, s4dtg.IChartElement, System.IDisposable {
        private const double HeadSize = 0.002;
        private readonly int zOrder;
        private readonly IMotionInput scalingFactors;
        private readonly s4dti.ThemeManager themeManager;
        /// <summary>
        /// Refresh sets this before BuildShapes, because CreateLine reads it.
        /// </summary>
        private s4dti.IPaint color;
        private EventRunner.Point2D endPoint = EventRunner.Point2D.Zero();
        /// <summary>
        /// BuildShapes replaces this with a new list each time, and Lines returns whichever list is
        /// current.
        /// </summary>
        private System.Collections.Generic.List<s4dtg.IDrawable> shapes = new System.Collections.Generic.List<s4dtg.IDrawable>();
        private EventRunner.Point2D startPoint = EventRunner.Point2D.Zero();
        public ArrowVisual(s4dti.ThemeManager themeManager, IMotionInput scalingFactors, int zOrder) {
            if ((object)themeManager == null) {
                throw new System.ArgumentNullException("themeManager");
            }

            if (scalingFactors == null) {
                throw new System.ArgumentNullException("scalingFactors");
            }

            PointUnit = default(s4dtg.Alignment2);
            this.themeManager = themeManager;
            this.scalingFactors = scalingFactors;
            this.zOrder = zOrder;
            this.themeManager.ThemeChanged += new System.Action(Refresh);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(OnThemeChanged);
            this.scalingFactors.ScaleXChanged += new System.Action(Refresh);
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
            scalingFactors.ScaleXChanged -= new System.Action(Refresh);
        }

        public void Suspend() => IsVisible = false;

        public void Resume() => IsVisible = true;

        /// <summary>
        /// Each setter rebuilds at once. Setting both points therefore builds twice, the first time
        /// with the new start and the old end.
        /// </summary>
        public EventRunner.Point2D StartPoint {
            get {
                return startPoint;
            }
            set {
                startPoint = value;
                Refresh();
            }
        }

        public EventRunner.Point2D EndPoint {
            get {
                return endPoint;
            }
            set {
                endPoint = value;
                Refresh();
            }
        }

        private void OnThemeChanged(System.Collections.Generic.List<long> changedIds) => Refresh();

        /// <summary>
        /// This runs on construction, on theme and scale events, and after each point change.
        /// </summary>
        private void Refresh() {
            color = themeManager.GetColor("ColorPlot");
            BuildShapes();
            base.OnContentChanged();
        }

        /// <summary>
        /// The tick and head points are laid out around a local origin and scaled by size. They are
        /// then rotated to the shaft angle and translated to their end point.
        /// </summary>
        private void BuildShapes() {
            var transform = new ArrowTransform();
            transform.arrow = this;
            // For example, with ScaleX 1 the size is 0.002, so each tick spans ±0.001 across the
            // shaft.
            double size = HeadSize * scalingFactors.ScaleX;
            System.Collections.Generic.List<EventRunner.Point2D> line = new System.Collections.Generic.List<EventRunner.Point2D>(){startPoint, endPoint};
            System.Collections.Generic.List<EventRunner.Point2D> startTick = new System.Collections.Generic.List<EventRunner.Point2D>(){new EventRunner.Point2D(0d, -0.5) * size, new EventRunner.Point2D(0d, 0.5) * size};
            System.Collections.Generic.List<EventRunner.Point2D> endTick = new System.Collections.Generic.List<EventRunner.Point2D>(){new EventRunner.Point2D(0d, -0.5) * size, new EventRunner.Point2D(0d, 0.5) * size};
            // The start head's arms point toward +X, back along the shaft, and the end head's arms
            // point toward -X. For a horizontal arrow from (0, 0) to (1, 0) at size 0.002, the
            // start head is (0.001, -0.001), (0, 0), (0.001, 0.001).
            System.Collections.Generic.List<EventRunner.Point2D> startHead = new System.Collections.Generic.List<EventRunner.Point2D>(){new EventRunner.Point2D(0.5, -0.5) * size, new EventRunner.Point2D(0d, 0d), new EventRunner.Point2D(0.5, 0.5) * size};
            System.Collections.Generic.List<EventRunner.Point2D> endHead = new System.Collections.Generic.List<EventRunner.Point2D>(){new EventRunner.Point2D(-0.5, -0.5) * size, new EventRunner.Point2D(0d, 0d), new EventRunner.Point2D(-0.5, 0.5) * size};
            // When the start equals the end, Atan2(0, 0) returns 0. In that case the ticks come
            // out unrotated and the arrow has no visible shaft length.
            double angle = System.Math.Atan2(endPoint.Y - startPoint.Y, endPoint.X - startPoint.X);
            transform.rotation = new Paths.Rotation2D(angle);
            // Each point is rotated first and translated second. Swapping the order would swing
            // the ticks around the chart origin instead of the end point.
            startTick = System.Linq.Enumerable.ToList<EventRunner.Point2D>(System.Linq.Enumerable.Select<EventRunner.Point2D, EventRunner.Point2D>(System.Linq.Enumerable.Select<EventRunner.Point2D, EventRunner.Point2D>((System.Collections.Generic.IEnumerable<EventRunner.Point2D>)startTick, new System.Func<EventRunner.Point2D, EventRunner.Point2D>(transform.RotateBase)), new System.Func<EventRunner.Point2D, EventRunner.Point2D>(transform.OffsetByStart)));
            endTick = System.Linq.Enumerable.ToList<EventRunner.Point2D>(System.Linq.Enumerable.Select<EventRunner.Point2D, EventRunner.Point2D>(System.Linq.Enumerable.Select<EventRunner.Point2D, EventRunner.Point2D>((System.Collections.Generic.IEnumerable<EventRunner.Point2D>)endTick, new System.Func<EventRunner.Point2D, EventRunner.Point2D>(transform.RotateTail)), new System.Func<EventRunner.Point2D, EventRunner.Point2D>(transform.OffsetByEnd)));
            startHead = System.Linq.Enumerable.ToList<EventRunner.Point2D>(System.Linq.Enumerable.Select<EventRunner.Point2D, EventRunner.Point2D>(System.Linq.Enumerable.Select<EventRunner.Point2D, EventRunner.Point2D>((System.Collections.Generic.IEnumerable<EventRunner.Point2D>)startHead, new System.Func<EventRunner.Point2D, EventRunner.Point2D>(transform.RotateHeadA)), new System.Func<EventRunner.Point2D, EventRunner.Point2D>(transform.OffsetHeadA)));
            endHead = System.Linq.Enumerable.ToList<EventRunner.Point2D>(System.Linq.Enumerable.Select<EventRunner.Point2D, EventRunner.Point2D>(System.Linq.Enumerable.Select<EventRunner.Point2D, EventRunner.Point2D>((System.Collections.Generic.IEnumerable<EventRunner.Point2D>)endHead, new System.Func<EventRunner.Point2D, EventRunner.Point2D>(transform.RotateHeadB)), new System.Func<EventRunner.Point2D, EventRunner.Point2D>(transform.OffsetHeadB)));
            shapes = new System.Collections.Generic.List<s4dtg.IDrawable>(){(s4dtg.IDrawable)CreateLine(line), (s4dtg.IDrawable)CreateLine(startTick), (s4dtg.IDrawable)CreateLine(endTick), (s4dtg.IDrawable)CreateLine(startHead), (s4dtg.IDrawable)CreateLine(endHead)};
        }

        private s4dtd.LineShape CreateLine(System.Collections.Generic.List<EventRunner.Point2D> points) => new s4dtd.LineShape((System.Collections.Generic.IEnumerable<EventRunner.Point2D>)points, color, 0.0003, default(s4dtg.FillMode), default(s4dtg.LineEnd));

        /// <summary>
        /// Carries the rotation and the owning arrow so that the projections above can be passed as
        /// method delegates. The offset methods read the arrow's current point fields, and ToList
        /// evaluates them inside BuildShapes.
        /// </summary>
        private sealed class ArrowTransform {
            public Paths.Rotation2D rotation;
            public ArrowVisual arrow;
            public ArrowTransform() {
            }

            internal EventRunner.Point2D RotateBase(EventRunner.Point2D point) => rotation.Apply(point);

            internal EventRunner.Point2D OffsetByStart(EventRunner.Point2D point) => point + arrow.startPoint;

            internal EventRunner.Point2D RotateTail(EventRunner.Point2D point) => rotation.Apply(point);

            internal EventRunner.Point2D OffsetByEnd(EventRunner.Point2D point) => point + arrow.endPoint;

            internal EventRunner.Point2D RotateHeadA(EventRunner.Point2D point) => rotation.Apply(point);

            internal EventRunner.Point2D OffsetHeadA(EventRunner.Point2D point) => point + arrow.startPoint;

            internal EventRunner.Point2D RotateHeadB(EventRunner.Point2D point) => rotation.Apply(point);

            internal EventRunner.Point2D OffsetHeadB(EventRunner.Point2D point) => point + arrow.endPoint;
        }
    }

    /// <summary>
    /// Creates one arrow per call, all sharing the injected theme manager and scaling source at the
    /// depth given by the caller.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class ArrowVisualFactory : IPairSource {
        private readonly s4dti.ThemeManager themeManager;
        private readonly IMotionInput scalingFactors;
        public ArrowVisualFactory(s4dti.ThemeManager themeManager, IMotionInput scalingFactors) {
            this.themeManager = themeManager;
            this.scalingFactors = scalingFactors;
        }

        public IPairedItem Create(int zOrder) => new ArrowVisual(themeManager, scalingFactors, zOrder);
    }

    /// <summary>
    /// Shows a small circular marker and an "R" label at the reference height on the vertical axis.
    /// It is visible only while resumed and while the reference point is enabled.
    /// </summary>
    internal class ReferenceAngleVisual : s4dtd.VisualBase, IExtendedHandle, IBackground, s4dtg.IChartElement, System.IDisposable {
        private const double TextHeight = 0.00238125;
        private const double MarkerRadius = 0.0008;
        private const double LabelOffset = 0.003;
        private readonly IIntMap layerInfo;
        private readonly IDelayHandler referencePoint;
        private readonly s4dti.ThemeManager themeManager;
        private s4dtd.ArcShape marker;
        /// <summary>
        /// This starts false, so the visual stays hidden until Resume is called.
        /// </summary>
        private bool isActive;
        private readonly System.Collections.Generic.List<s4dtg.IAreaShape> arcs = new System.Collections.Generic.List<s4dtg.IAreaShape>();
        private readonly System.Collections.Generic.List<s4dtg.ILabel> labels = new System.Collections.Generic.List<s4dtg.ILabel>();
        public ReferenceAngleVisual(IDelayHandler referencePoint, s4dti.ThemeManager themeManager, IIntMap layerInfo) {
            if (referencePoint == null) {
                throw new System.ArgumentNullException("referencePoint");
            }
            else if ((object)themeManager == null) {
                throw new System.ArgumentNullException("themeManager");
            }
            else if (layerInfo == null) {
                throw new System.ArgumentNullException("layerInfo");
            }
            this.referencePoint = referencePoint;
            this.themeManager = themeManager;
            this.layerInfo = layerInfo;
            this.referencePoint.Reset += new System.Action(UpdateVisibility);
            this.referencePoint.AmountChanged += new System.Action<double>(OnAmountChanged);
            this.themeManager.ThemeChanged += new System.Action(Rebuild);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(OnThemeChanged);
            Rebuild();
            UpdatePosition();
            UpdateVisibility();
        }

        /// <summary>
        /// Both conditions must hold. The reference point's Reset event also re-evaluates the
        /// result.
        /// </summary>
        private void UpdateVisibility() => IsVisible = isActive && referencePoint.IsEnabled;

        /// <summary>
        /// The depth is read from the layer map on every access rather than cached.
        /// </summary>
        public override int Depth {
            get {
                return layerInfo.Dimension5500;
            }
        }

        public override System.Collections.Generic.ICollection<s4dtg.IAreaShape> Areas {
            get {
                return arcs;
            }
        }

        public override System.Collections.Generic.ICollection<s4dtg.ILabel> Labels {
            get {
                return labels;
            }
        }

        public void Dispose() {
            referencePoint.Reset -= new System.Action(UpdateVisibility);
            referencePoint.AmountChanged -= new System.Action<double>(OnAmountChanged);
            themeManager.ThemeChanged -= new System.Action(Rebuild);
            themeManager.ThemeIdsChanged -= new System.Action<System.Collections.Generic.List<long>>(OnThemeChanged);
        }

        public void Suspend() {
            isActive = false;
            UpdateVisibility();
        }

        public void Resume() {
            isActive = true;
            UpdateVisibility();
        }

        /// <summary>
        /// Rebuilds the label and the marker so that both pick up the current theme colours.
        /// </summary>
        private void Rebuild() {
            CreateLabels();
            CreateMarker();
        }

        private void CreateLabels() {
            labels.Clear();
            // The label sits 0.003 to the left of the marker in local coordinates and moves with
            // the frame offset.
            s4dtd.TextLabel label = new s4dtd.TextLabel("R", new EventRunner.Point2D(-0.003, 0d), themeManager.GetColor("ColorPlot"), 0.00238125, s4dtg.LabelPosition.clctr, false, default(s4dtg.Justification), false, false, 0);
            labels.Add((s4dtg.ILabel)label);
        }

        private void OnAmountChanged(double amount) => UpdatePosition();

        /// <summary>
        /// Moving the frame offset shifts the marker and the label together to (0, Amount).
        /// </summary>
        private void UpdatePosition() {
            base.Layout.Frame.Offset = new EventRunner.Point2D(0d, referencePoint.Amount);
        }

        private void OnThemeChanged(System.Collections.Generic.List<long> changedIds) => Rebuild();

        /// <summary>
        /// Builds 32 points around the origin with radius 0.0008, starting at the top because X
        /// uses sine and Y uses cosine. Index 8, a quarter turn, gives (0.0008, 0).
        /// </summary>
        private void CreateMarker() {
            arcs.Clear();
            System.Collections.Generic.List<EventRunner.Point2D> points = new System.Collections.Generic.List<EventRunner.Point2D>();
            int index;
            Paths.PathGeometry geometry;
            for (index = 0; index < 32; index++) {
                points.Add(new EventRunner.Point2D(0.0008 * System.Math.Sin(index / 32d * 2d * System.Math.PI), 0.0008 * System.Math.Cos(index / 32d * 2d * System.Math.PI)));
            }

            geometry = new Paths.PathGeometry(points);
            marker = new s4dtd.ArcShape(themeManager.GetColor("Rigging_AngleColor"), geometry);
            arcs.Add((s4dtg.IAreaShape)marker);
            base.OnContentChanged();
        }
    }

    /// <summary>
    /// Creates one reference marker per reference point, sharing the theme manager and layer map.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class ReferenceAngleVisualFactory : IItemFinder2 {
        private readonly s4dti.ThemeManager themeManager;
        private readonly IIntMap layerInfo;
        public ReferenceAngleVisualFactory(s4dti.ThemeManager themeManager, IIntMap layerInfo) {
            this.themeManager = themeManager;
            this.layerInfo = layerInfo;
        }

        public IExtendedHandle Create(IDelayHandler referencePoint) => new ReferenceAngleVisual(referencePoint, themeManager, layerInfo);
    }

    /// <summary>
    /// Wraps a group node in an audience zone visual, together with the shared highlight holder,
    /// theme manager and layer map.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class FrontViewVisualFactory : IFirstItemSelector {
        private readonly IValueHolder3 highlightedObject;
        private s4dti.ThemeManager themeManager;
        private IIntMap layerInfo;
        public FrontViewVisualFactory(IValueHolder3 highlightedObject, s4dti.ThemeManager themeManager, IIntMap layerInfo) {
            this.highlightedObject = highlightedObject;
            this.themeManager = themeManager;
            this.layerInfo = layerInfo;
        }

        public IExtendedHandle Create(IGroupNode2 node) => new AudienceZoneVisual(node, highlightedObject, themeManager, layerInfo);
    }

    /// <summary>
    /// Wraps a group node in a profile outline, together with the shared positionable, theme
    /// manager and layer map.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class BackViewVisualFactory : IPrimaryItemSelector {
        private IPositionable positionable;
        private s4dti.ThemeManager themeManager;
        private IIntMap layerInfo;
        public BackViewVisualFactory(IPositionable positionable, s4dti.ThemeManager themeManager, IIntMap layerInfo) {
            this.positionable = positionable;
            this.themeManager = themeManager;
            this.layerInfo = layerInfo;
        }

        public IExtendedHandle Create(IGroupNode2 node) => new AudienceZoneProfileOutline(node, positionable, themeManager, layerInfo);
    }
}
