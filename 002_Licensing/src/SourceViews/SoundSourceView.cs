/*
 * Presents an externally supplied sound source as a drawable, editable view and keeps three sides
 * in step: the host model, a loudspeaker, cluster or linear-array definition, and an external
 * component. The component is attached in one of two ways. AttachPlugin fills pluginInstance,
 * externalGll, externalPersistence and unitConfiguration. AttachLegacyDll fills configuration,
 * embeddedGui and whichever optional interfaces the host offers. Most later methods branch on
 * which of these fields is set, and on Model.SystemType to pick loudspeaker, cluster or linearray.
 * View edits flow out through ApplyPosition and ApplyOrientation; external events flow back
 * through the On… handlers into NotifyChanged. Saved, cloned and copied state all pass the
 * component's bytes under a ".DLLData" key.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using BRASATRA.Focus.Model;
using S4.Core.Data.Objects;
using s4sogll;

namespace SourceViews
{
  internal partial class SoundSourceView : SoundSourceBase
  {
    public override List<Tuple<string, Image>> ReportImages
    {
      get
      {
        // Returns an empty list when there is no report provider or it has no rigging info.
        // Otherwise it returns one (description, image) pair per rigging entry, in the provider's
        // order.
        if ((reportProvider != null ? reportProvider.AdditionalRiggingInfo != null ? 1 : 0 : 0) == 0)
          return new List<Tuple<string, Image>>();
        List<Tuple<string, Image>> tuples = new List<Tuple<string, Image>>();
        foreach (var data in reportProvider.AdditionalRiggingInfo)
        {
          var image = data.Image.Image;
          var description = data.Description;
          tuples.Add(new Tuple<string, Image>(description, image));
        }
        return tuples;
      }
    }

    public override BRASATRA.SoundSources.DllInterfaceTypes.IMouseHandles MouseHandles
    {
      get { return mouseHandles; }
    }

    public BRASATRA.SoundSources.DllInterfaceTypes.IReportProviderV2 ReportProviderV2
    {
      get { return reportProviderV2; }
    }

    public override SourceKind Kind
    {
      get
      {
        // A legacy component whose optimization engine asked for the external optimizer overrides
        // the base kind. prefersExternalOptimizer is only set in AttachLegacyDll.
        if (prefersExternalOptimizer == true)
          return SourceKind.ExternalOptimization;

        return base.Kind;
      }
    }

    public IntPtr GuiHandle
    {
      get
      {
        // The handle is fetched first. On every read, origin, units, position and orientation are
        // then pushed into sourceProperties again.
        var result = embeddedGui.GetGuiHandle();

        InitializeSourceProperties();

        return result;
      }
    }

    public object WinFormsGui
    {
      get
      {
        // Without a WinForms GUI nothing is initialized. Otherwise each read re-pushes origin,
        // units, position and orientation, as GuiHandle does.
        if (winFormsGui == null)
        {
          return null;
        }
        InitializeSourceProperties();
        return winFormsGui;
      }
    }

    public override string Label
    {
      get
      {
        // A null label is replaced by "default" and written back into sourceProperties, so later
        // reads see the stored value.
        if (sourceProperties.Label == null)
        {
          sourceProperties.Label = "default";
        }
        return sourceProperties.Label;
      }
      set { sourceProperties.Label = value; }
    }

    public override bool HasNumberedLabel
    {
      get
      {
        if (Model.BaseLabel == sourceProperties.Label)
          return true;

        // The base label is escaped, so its characters match literally, followed by a space and
        // one to five digits. For base "Array", "Array 12" matches, while "Array12" and "Array
        // 123456" do not. A null base label is treated as empty.
        var res = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(Model.BaseLabel ?? string.Empty) + " [0-9]{1,5}$");

        if (res.IsMatch(sourceProperties.Label))
          return true;

        return false;
      }
    }

    public LoudspeakerModel LoudspeakerModel { get { return loudspeaker; } }

    public ClusterModel ClusterModel { get { return cluster; } }

    public virtual LinearrayModel LinearrayModel { get { return linearray; } }

    public override double ActiveSystemSize
    {
      get
      {
        // Reads the active size from whichever definition matches the system type. A type outside
        // the three known ones throws a bare Exception.
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            return loudspeaker.Definition.ActiveSize;

          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            return cluster.Definition.ActiveSize;

          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            return linearray.Definition.Layout.ActiveSize;

          default:
            throw new Exception();
        }
      }
    }

    public override bool AllPositions
    {
      get
      {
        // Only a linear array can report complete positions, and only once its frame mechanics
        // report IsComplete. Loudspeakers and clusters always give false.
        if (Model.SystemType != BRASATRA.Focus.Model.SystemDefinitionType.Linearray)
          return false;

        return linearray.Definition.Layout.Frame.Mechanics.IsComplete;
      }
    }

    public bool IsLinearray
    {
      get { return Model.SystemType == BRASATRA.Focus.Model.SystemDefinitionType.Linearray; }
    }

    public override double BoundsTop
    {
      get
      {
        // Passing the source's own X and Y makes the horizontal offset in GetLinearPaths zero. The
        // union of all section paths is then measured, and its bounding rectangle's Top (the
        // smallest Y) is returned.
        var paths = GetLinearPaths(Position.X, Position.Y, false);
        var allPath = new GraphicsPath();
        foreach (var path in paths)
        {
          allPath.AddPath(path, false);
        }

        var bounds = allPath.GetBounds();
        return bounds.Top;
      }
    }

    public s3.Point3D PinPointPosition
    {
      get
      {
        // Only a linear array has a pin point. The other two known types throw
        // NotSupportedException, and unknown types throw Exception.
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            {
              throw new NotSupportedException();
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            {
              throw new NotSupportedException();
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            {
              var result = VectorConversion.FromGll(linearray.Definition.Layout.PinPoint);
              return result;
            }

          default:
            throw new Exception();
        }
      }
    }

    public List<s3.Point3D> SegmentPositions
    {
      get
      {
        // Collects each mechanics segment position of a linear array in segment order.
        // Loudspeakers and clusters throw.
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            {
              throw new NotSupportedException();
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            {
              throw new NotSupportedException();
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            {
              var result = new List<s3.Point3D>();
              var segments = linearray.Definition.Layout.Frame.Mechanics.Segments.ToArray();
              for (var i = 0; i < segments.Count(); i++)
              {
                result.Add(VectorConversion.FromGll(segments[i].Position));
              }
              return result;
            }

          default:
            throw new Exception();
        }
      }
    }

    public List<s3.Point3D> SpeakerPositions
    {
      get
      {
        // Returns one position per speaker in definition order: one for a loudspeaker, all
        // speakers for a cluster or linear array. An unknown system type yields an empty list.
        var result = new List<s3.Point3D>();
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            {
              result.Add(VectorConversion.FromGll(loudspeaker.Definition.Speaker.Position));
              break;
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            {
              for (var i = 0; i < cluster.Definition.Speakers.Count; i++)
              {
                result.Add(VectorConversion.FromGll(cluster.Definition.Speakers[i].Position));
              }
              break;
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            {
              for (var i = 0; i < linearray.Definition.Layout.Speakers.Count; i++)
              {
                result.Add(VectorConversion.FromGll(linearray.Definition.Layout.Speakers[i].Position));
              }
              break;
            }
        }
        return result;
      }
    }

    public List<double> SpeakerTilts
    {
      get
      {
        // Index 1 of Angles is the same angle that the drawing code converts into the section tilt
        // alpha. The list has one entry per speaker, in the same order as SpeakerPositions.
        var result = new List<double>();
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            {
              result.Add(loudspeaker.Definition.Speaker.Angles[1]);
              break;
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            {
              for (var i = 0; i < cluster.Definition.Speakers.Count; i++)
              {
                result.Add(cluster.Definition.Speakers[i].Angles[1]);
              }
              break;
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            {
              for (var i = 0; i < linearray.Definition.Layout.Speakers.Count; i++)
              {
                result.Add(linearray.Definition.Layout.Speakers[i].Angles[1]);
              }
              break;
            }
        }
        return result;
      }
    }

    public List<bool> SpeakerHasFilters
    {
      get
      {
        // A speaker counts as filtered when its filter holds at least one filter. The order
        // matches SpeakerPositions.
        var result = new List<bool>();
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            {
              result.Add(loudspeaker.Definition.Speaker.Filter.Filters.Count > 0);
              break;
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            {
              for (var i = 0; i < cluster.Definition.Speakers.Count; i++)
              {
                result.Add(cluster.Definition.Speakers[i].Filter.Filters.Count > 0);
              }
              break;
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            {
              for (var i = 0; i < linearray.Definition.Layout.Speakers.Count; i++)
              {
                result.Add(linearray.Definition.Layout.Speakers[i].Filter.Filters.Count > 0);
              }
              break;
            }
        }
        return result;
      }
    }

    /// <summary>
    /// Changed only by OnPinPointModeChanged, which the linear-array pin-point interface raises.
    /// </summary>
    public virtual BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode PinPointMode
    {
      get { return pinPointMode; }
    }

    /// <summary>
    /// Together with SecondPinPoint this is set by OnPinPointsChanged. FirstPinPoint is the index
    /// passed to GetSteeringAngle.
    /// </summary>
    public int FirstPinPoint
    {
      get { return firstPinPoint; }
    }

    public int SecondPinPoint
    {
      get { return secondPinPoint; }
    }

    public Angle SteeringAngle
    {
      get
      {
        // Only a linear array has a steering angle. Outside real-time steering mode the angle is
        // zero.
        if (Model.SystemType != BRASATRA.Focus.Model.SystemDefinitionType.Linearray)
          throw new Exception();

        if (pinPointMode != BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode.RealTimeSteering)
          return new Angle(0);

        // The definition's steering angle is in radians and is converted to degrees, negated, and
        // then offset by the vertical orientation. Example: 0.1 rad is about 5.73°, so with a
        // vertical angle of 10° the result is about 4.27°.
        var res = linearray.Definition.GetSteeringAngle(firstPinPoint) / Math.PI * 180;

        var r = new Angle(-res);
        r.Add(Orientation.Vertical);

        return r;
      }
    }

    public override PositionCollection PositionCollection
    {
      get
      {
        // Unknown system types throw with the type name in the message, unlike the bare Exception
        // used elsewhere.
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            return loudspeaker.Positions;
          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            return cluster.Positions;
          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            return linearray.Positions;
          default:
            throw new Exception("Type not supported: " + Model.SystemType);
        }
      }
    }

    public override SourceModel Source
    {
      get { return Model; }
    }

    public override SourceRoot SourceRoot
    {
      get { return Root; }
    }

    private s4soas.SplayableSystem SplayableSystem
    {
      get
      {
        // Each read builds a new wrapper. A splayable system supplied by the legacy component
        // takes precedence. Otherwise only a linear array gets a view over SplayTarget, and other
        // types return null.
        if (splayableSystem != null)
          return new SplayableSystemAdapter(splayableSystem);

        if (Model.SystemType == BRASATRA.Focus.Model.SystemDefinitionType.Linearray)
          return new SplayableSystemView(SplayTarget);

        return null;
      }
    }

    /// <summary>
    /// Pushes the linear array's current xglc data to the plugin's external GLL. Calls made while
    /// ApplyLinearrayPosition has suppressXglcSync raised, or when no external GLL is attached,
    /// return without pushing.
    /// </summary>
    private void OnSpeakersChanged(IEnumerable<Tuple<SpeakerModel, System.ComponentModel.PropertyChangedEventArgs>> changes)
    {
      if (suppressXglcSync || externalGll == null)
        return;

      externalGll.SetAsciiXglc(linearray.XglcData);
    }

    private byte[] GetGllData()
    {
      // The legacy configuration also reports an encoding, which is discarded here. Without a
      // configuration the plugin's external GLL supplies the ASCII xglc bytes.
      if (configuration != null)
      {
        byte[] data;
        int encoding;
        configuration.GetGllConfiguration(out data, out encoding);
        return data;
      }

      return externalGll.GetAsciiXglc();
    }

    private void AttachDll(PluginLoadRequest request)
    {
      var host = PluginLoader.Instance.Load(request);

      // A host exposing the plugin info interface takes the plugin path. Any other host must
      // satisfy the legacy interface set, or AttachLegacyDll throws.
      if (host.Supports(new Type[] { typeof(BRASATRA.Plugin.IPluginInfo) }))
      {
        AttachPlugin(host);
        return;
      }

      AttachLegacyDll(host);
    }

    private void AttachPlugin(PluginHost host)
    {
      // Only the first created plugin instance is used. The undo stack and a fresh
      // UnitConfiguration are injected before any model, controller or GUI is requested from it.
      // This method leaves configuration unassigned, so later null checks on configuration pick
      // the plugin members externalGll, externalPersistence and unitConfiguration.
      isPlugin = true;
      pluginInstance = (BRASATRA.Plugin.IPluginInstance)host.CreateInstances(new Type[] { typeof(BRASATRA.Plugin.IPluginInstance) }, this).First();
      pluginInstance.InjectModel<BRASATRA.SoundSources.IUndoStack>(undoStack);

      unitConfiguration = new UnitConfiguration();
      pluginInstance.InjectModel<UnitConfiguration>(unitConfiguration);
      externalGll = pluginInstance.GetModel<BRASATRA.SoundSources.IExternalGll>();
      externalPersistence = pluginInstance.GetModel<BRASATRA.SoundSources.IExternalPersistence>();
      propertiesController = pluginInstance.CreateController<BRASATRA.SoundSources.IExternalPropertiesController>();

      var gui = pluginInstance.CreateGui<BRASATRA.SoundSources.ILegacyExternalGui>();
      var model = pluginInstance.GetModel<BRASATRA.SoundSources.ILegacyExternalModel>();

      // The legacy-style model and GUI objects returned by the plugin supply the same fields that
      // AttachLegacyDll fills from separate instances. The rest of the class can therefore read
      // them the same way on both paths.
      sourceProperties = model.SourceProperties;
      linearrayPinPoints = model.LinearrayPinPoints;
      messages = model.Messages;
      winFormsGui = propertiesController.WinFormsGui;
      autoSplay = gui.AutoSplay;
      reportProvider = model.ReportProvider;
      heightLimitEditor = gui.HeightLimitEditor;

      // Dispose detaches this handler again. Without that, the plugin's GLL would keep calling
      // into a disposed view.
      externalGll.XglcChanged += OnExternalGllChanged;
    }

    private void OnExternalGllChanged()
    {
      // Plugin changes carry no encoding and are always treated as finished. They are therefore
      // passed on with encoding 0 and finished set to true.
      OnGllConfigurationReceived(externalGll.GetAsciiXglc(), 0, true);
    }

    private void AttachLegacyDll(PluginHost host)
    {
      List<Type> required = new List<Type>();
      required.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.IMouseHandles));
      required.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.IConfiguration));
      required.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.ISourceProperties));
      required.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.IEmbeddedGui));

      var optional = new List<Type>();
      optional.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport));
      optional.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.ILinearrayPinPoints));
      optional.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.IMessages));
      optional.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.IAutoSplay));
      optional.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.ISplayableSystem));
      optional.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.IReportProviderV2));
      optional.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.ISignalNetworkController));
      optional.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.IOptimizationEngine));
      optional.Add(typeof(BRASATRA.SoundSources.DllInterfaceTypes.IGuiTheme));

      // The four required interfaces are checked first, so a host missing any of them fails before
      // optional ones are considered.
      if (!(host.Supports(required)))
      {
        throw new Exception("Interface set needed for external sound source dll not supported: " + host.Name);
      }

      // Each optional interface is probed on its own and appended only if supported. The combined
      // list is then checked again before instances are created.
      foreach (var type in optional)
      {
        if ((host.Supports(new List<Type>() { type })))
        {
          required.Add(type);
        }
      }

      if (!(host.Supports(required)))
      {
        throw new Exception("Interface set needed for external sound source dll not supported: " + host.Name);
      }

      var instances = host.CreateInstances(required, this);

      // Each instance is stored in the field of the first interface it matches in this else-if
      // chain. An instance implementing several listed interfaces is therefore kept only under the
      // earliest one.
      foreach (var instance in instances)
      {
        if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IMouseHandles))
        {
          mouseHandles = (BRASATRA.SoundSources.DllInterfaceTypes.IMouseHandles)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.ISourceProperties))
        {
          sourceProperties = (BRASATRA.SoundSources.DllInterfaceTypes.ISourceProperties)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport))
        {
          filterExportOptimizer = (BRASATRA.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.ILinearrayPinPoints))
        {
          linearrayPinPoints = (BRASATRA.SoundSources.DllInterfaceTypes.ILinearrayPinPoints)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IMessages))
        {
          messages = (BRASATRA.SoundSources.DllInterfaceTypes.IMessages)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IConfiguration))
        {
          configuration = (BRASATRA.SoundSources.DllInterfaceTypes.IConfiguration)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IEmbeddedGui))
        {
          embeddedGui = (BRASATRA.SoundSources.DllInterfaceTypes.IEmbeddedGui)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IAutoSplay))
        {
          autoSplay = (BRASATRA.SoundSources.DllInterfaceTypes.IAutoSplay)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IReportProvider))
        {
          reportProvider = (BRASATRA.SoundSources.DllInterfaceTypes.IReportProvider)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IHeightLimitEditor))
        {
          heightLimitEditor = (BRASATRA.SoundSources.DllInterfaceTypes.IHeightLimitEditor)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.ISplayableSystem))
        {
          splayableSystem = (BRASATRA.SoundSources.DllInterfaceTypes.ISplayableSystem)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IReportProviderV2))
        {
          reportProviderV2 = (BRASATRA.SoundSources.DllInterfaceTypes.IReportProviderV2)instance;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.ISignalNetworkController))
        {
          signalNetworkController = (BRASATRA.SoundSources.DllInterfaceTypes.ISignalNetworkController)instance;
          // The signal network adapter wraps the current Model. LoadState, CopyFrom and Clone
          // build a new one after they load state.
          signalNetwork = new SignalNetworkAdapter(Model);
          signalNetworkController.SignalNetwork = signalNetwork;
        }
        else if ((instance is BRASATRA.SoundSources.DllInterfaceTypes.IOptimizationEngine))
        {
          // The optimization engine instance itself is not kept. Only a match between its
          // preferred engine identifier and this fixed string is recorded, which then switches
          // Kind to external optimization.
          if ("Tannoy" == ((BRASATRA.SoundSources.DllInterfaceTypes.IOptimizationEngine)instance).PreferredOptimizationEngineUniqueIdentifier)
          {
            prefersExternalOptimizer = true;
          }
        }
      }
    }

    private void InitializeSourceProperties()
    {
      var properties = sourceProperties;

      // The origin comes from the offset tracker with Z fixed at 0, and units are set before
      // position and orientation. Rotation is sent as 0 here, while ApplyOrientation sends
      // Orientation.Rotation.
      double originX = esbb.OffsetTracker.X;
      double originY = esbb.OffsetTracker.Y;
      double originZ = 0;

      properties.SetOrigin(originX, originY, originZ);

      ApplyUnits();

      sourceProperties.SetPosition(Position.X, Position.Y, Position.Z);

      sourceProperties.SetOrientation(Orientation.Horizontal.Radians, Orientation.Vertical.Radians, 0);
    }

    private void ApplyUnits()
    {
      // The plugin path maps units by symbol alone: "m" gives Metric and every other symbol gives
      // Feet, so "cm" also gives Feet. The legacy path passes the factor converting one meter into
      // the current unit, together with its symbol.
      if (configuration == null)
      {
        unitConfiguration.ActiveUnitSystem = esbb.Units.Symbol == "m" ? BRASATRA.SoundSources.UnitSystem.Metric : BRASATRA.SoundSources.UnitSystem.Feet;
      }
      else
      {
        configuration.SetUnitOfLength(esbb.Units.FromMeters(1f), esbb.Units.Symbol);
      }
    }

    private void WrapMouseHandles()
    {
      // Replaces the component's mouse handles with an adapter that also holds the legacy
      // configuration. When no handles exist, nothing happens.
      if (mouseHandles == null)
        return;

      mouseHandles = new s4fap.MouseHandlesAdapter(mouseHandles, configuration);
    }

    public override void Dispose()
    {
      base.Dispose();

      // Handlers on optional interfaces are detached only when those interfaces were obtained.
      // sourceProperties, the units and offset trackers and Optimizer are detached
      // unconditionally.
      if (autoSplay != null)
      {
        autoSplay.AutoSplayRequested -= RunAutoSplay;
      }

      if (heightLimitEditor != null)
      {
        heightLimitEditor.SpawnInternalHeightLimitEditor -= EditHeightLimits;
      }

      if (configuration != null)
      {
        configuration.GllConfigurationChanged -= OnGllConfigurationChanged;
      }

      if (externalGll != null)
      {
        externalGll.XglcChanged -= OnExternalGllChanged;
      }

      sourceProperties.LabelChanged -= OnLabelChanged;

      sourceProperties.OrientationChanged -= OnOrientationChanged;

      sourceProperties.PositionChanged -= OnPositionChanged;

      HeightLimitsChanged -= OnHeightLimitsChanged;
      if (linearrayPinPoints != null)
      {
        linearrayPinPoints.PinPointModeChanged -= OnPinPointModeChanged;

        linearrayPinPoints.PinPointsChanged -= OnPinPointsChanged;
      }

      esbb.Units.Changed -= OnUnitsChanged;

      esbb.OffsetTracker.Changed -= OnOriginChanged;

      Optimizer.Changed -= OnOptimizerChanged;

      // Only the plugin path owns a plugin instance to dispose. Legacy instances are left as they
      // are.
      if (pluginInstance == null)
        return;

      ((IDisposable)pluginInstance).Dispose();
    }

    public bool HasMessages()
    {
      return messages != null;
    }

    public IList<ReportMessage> GetMessages()
    {
      // Requires messages to be set, so callers check HasMessages first. Each message type is
      // mapped through ToReportMessageType, which throws on a type it does not know.
      var result = new List<ReportMessage>();

      foreach (var message in messages.CompleteMessageList)
      {
        result.Add(new ReportMessage(ToReportMessageType(message.Type), message.Category, message.Text));
      }

      return result;
    }

    public override List<GraphicsPath> BuildGraphicsPaths(double ljc, double ljd, Angle lje)
    {
      // The plan is rebuilt only when the cached list is missing or ljc, ljd or the angle in
      // degrees differ from the cached values. On a hit, the same list instance is returned to
      // every caller.
      if (PlanPathCache == null || PlanCacheX != ljc || PlanCacheY != ljd || PlanCacheAngle.Degrees != lje.Degrees)
      {
        // The base paths come first. Then one combined GraphicsPath holding every projected
        // outline is appended as the last element.
        PlanPathCache = base.BuildGraphicsPaths(ljc, ljd, lje);
        var gline = new GraphicsPath();

        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            {
              var g = loudspeaker.Definition.Speaker;

              var path = ShapeGeometry.GetOutline(g.Geometry.Outline);
              var origin = g.Origin;
              // Angles are stored in radians. Dividing by 2π and multiplying by 360 gives degrees,
              // so π/4 becomes 45°. Index 0 is used as beta and index 1 as alpha.
              var beta = new Angle(g.Angles[0] / 2 / Math.PI * 360);
              var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
              var paths = ShapeGeometry.ProjectPlan(path, origin, beta, alpha, Position, Orientation.Horizontal, Orientation.Vertical, ljc, ljd, lje);

              foreach (var g1 in paths)
              {
                gline.AddPath(g1, false);
              }
              break;
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            {
              for (var i = 0; i < cluster.Definition.Speakers.Count; i++)
              {
                var g = cluster.Definition.Speakers[i];

                var path = ShapeGeometry.GetOutline(g.Geometry.Outline);
                var origin = g.Origin;
                var beta = new Angle(g.Angles[0] / 2 / Math.PI * 360);
                var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
                var paths = ShapeGeometry.ProjectPlan(path, origin, beta, alpha, Position, Orientation.Horizontal, Orientation.Vertical, ljc, ljd, lje);

                foreach (var g1 in paths)
                {
                  gline.AddPath(g1, false);
                }
              }
              break;
            }

          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            {
              // A linear array also draws its frame shape, projected with the source position and
              // orientation only, before each speaker outline.
              var frame = ShapeGeometry.GetOutline(linearray.Definition.Layout.Frame.Mechanics.FrameShape);
              var paths = ShapeGeometry.ProjectPlan(frame, Position, Orientation.Horizontal, Orientation.Vertical, ljc, ljd, lje);

              foreach (var b1 in paths)
              {
                gline.AddPath(b1, false);
              }

              for (var i = 0; i < linearray.Definition.Layout.Speakers.Count; i++)
              {
                var g = linearray.Definition.Layout.Speakers[i];

                var path = ShapeGeometry.GetOutline(g.Geometry.Outline);
                var origin = g.Origin;
                var beta = new Angle(g.Angles[0] / 2 / Math.PI * 360);
                var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
                var paths2 = ShapeGeometry.ProjectPlan(path, origin, beta, alpha, Position, Orientation.Horizontal, Orientation.Vertical, ljc, ljd, lje);

                foreach (var b1 in paths2)
                {
                  gline.AddPath(b1, false);
                }
              }

              break;
            }
        }

        PlanPathCache.Add(gline);
      }
      return PlanPathCache;
    }

    public override List<GraphicsPath> GetTransformedPaths(double mjl, double mjm)
    {
      switch (Model.SystemType)
      {
        case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
          {
            // A single loudspeaker has only subsystem 0. Its section is returned only while it is
            // selected; otherwise the list is empty.
            var selected = selectedSubsystem >= 0;
            if (selected == true)
            {
              var path2 = new List<GraphicsPath>();
              var g = loudspeaker.Definition.Speaker;

              var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
              var ko = ShapeGeometry.GetSectionPaths(g.Geometry.Outline, g.Origin, alpha);
              foreach (var g1 in ko)
              {
                // Transform changes a path in place, so each section path is cloned first and the
                // objects returned by GetSectionPaths stay untouched.
                path2.Add(g1.Clone() as GraphicsPath);
              }

              var _matrix = new Matrix();
              // The horizontal coordinate is the offset of the source from (mjl, mjm) projected
              // onto the horizontal aim direction. Example: Position (3, 4) with mjl = mjm = 0
              // gives 3 at 0° and 4 at 90°.
              var x = (float)((Position.X - mjl) * Orientation.Horizontal.Cos + (Position.Y - mjm) * Orientation.Horizontal.Sin);
              _matrix.Translate(x, (float)Position.Z);
              // Both calls prepend, so points are first rotated by the vertical angle about the
              // section origin and then shifted to (x, Position.Z).
              _matrix.Rotate((float)Orientation.Vertical.Degrees);

              foreach (var path in path2)
              {
                path.Transform(_matrix);
              }

              return path2;
            }

            return new List<GraphicsPath>();
          }

        case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
          return GetSelectedSpeakerPaths(mjl, mjm, cluster.Definition.Speakers);

        case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
          return GetSelectedSpeakerPaths(mjl, mjm, linearray.Definition.Layout.Speakers);

        default:
          return new List<GraphicsPath>();
      }
    }

    private List<GraphicsPath> GetSelectedSpeakerPaths(double imz, double ina, IList<SpeakerModel> inb)
    {
      var path2 = new List<GraphicsPath>();
      // An index outside the list, including -1 when nothing is selected, yields an empty list.
      // The transform below then has nothing to move.
      if (selectedSubsystem > -1 && selectedSubsystem < inb.Count)
      {
        var g = inb[selectedSubsystem];
        var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
        var ko = ShapeGeometry.GetSectionPaths(g.Geometry.Outline, g.Origin, alpha);
        foreach (var g1 in ko)
        {
          path2.Add(g1.Clone() as GraphicsPath);
        }
      }

      var _matrix = new Matrix();
      var x = (float)((Position.X - imz) * Orientation.Horizontal.Cos + (Position.Y - ina) * Orientation.Horizontal.Sin);
      _matrix.Translate(x, (float)Position.Z);
      _matrix.Rotate((float)Orientation.Vertical.Degrees);

      foreach (var path in path2)
      {
        path.Transform(_matrix);
      }

      return path2;
    }

    public List<GraphicsPath> BuildPathsAt(double inc, double ind)
    {
      var path2 = new List<GraphicsPath>();
      var isLinearray = Model.SystemType == BRASATRA.Focus.Model.SystemDefinitionType.Linearray;
      if (isLinearray)
      {
        // Only the last speaker of a linear array is used. An empty array returns an empty list,
        // and any other system type throws.
        if (linearray.Definition.Layout.SpeakerCount > 0)
        {
          var g = linearray.Definition.Layout.Speakers[linearray.Definition.Layout.SpeakerCount - 1];
          Angle alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
          var path = ShapeGeometry.GetSectionPaths(g.Geometry.Outline, g.Origin, alpha);
          foreach (var gp in path)
          {
            path2.Add(gp.Clone() as GraphicsPath);
          }
        }

        var _matrix = new Matrix();
        var x = (float)((Position.X - inc) * Orientation.Horizontal.Cos + (Position.Y - ind) * Orientation.Horizontal.Sin);
        _matrix.Translate(x, (float)Position.Z);
        _matrix.Rotate((float)Orientation.Vertical.Degrees);

        foreach (var graphicsPath in path2)
        {
          graphicsPath.Transform(_matrix);
        }
        return path2;
      }

      throw new Exception();
    }

    public override List<GraphicsPath> GetPathsExcludingSelf(double mjz, double mka)
    {
      switch (Model.SystemType)
      {
        case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
          {
            // Complements GetTransformedPaths: the single loudspeaker is returned only while it is
            // not selected.
            var nothingSelected = selectedSubsystem < 0;
            if (nothingSelected == true)
            {
              var path2 = new List<GraphicsPath>();
              var g = loudspeaker.Definition.Speaker;

              var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
              var ko = ShapeGeometry.GetSectionPaths(g.Geometry.Outline, g.Origin, alpha);
              foreach (var g1 in ko)
              {
                path2.Add(g1.Clone() as GraphicsPath);
              }

              var _matrix = new Matrix();
              var x = (float)((Position.X - mjz) * Orientation.Horizontal.Cos + (Position.Y - mka) * Orientation.Horizontal.Sin);
              _matrix.Translate(x, (float)Position.Z);
              _matrix.Rotate((float)Orientation.Vertical.Degrees);

              foreach (var path in path2)
              {
                path.Transform(_matrix);
              }

              return path2;
            }

            return new List<GraphicsPath>();
          }

        case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
          {
            var path2 = new List<GraphicsPath>();
            var ones = cluster.Definition.Speakers;

            for (var i = 0; i < ones.Count; i++)
            {
              // Skipping the selected index leaves out the speaker that GetTransformedPaths
              // returns. With -1 selected, every speaker is included.
              if (i == selectedSubsystem)
                continue;

              var g = ones[i];

              var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
              var ko = ShapeGeometry.GetSectionPaths(g.Geometry.Outline, g.Origin, alpha);
              foreach (var g1 in ko)
              {
                path2.Add(g1.Clone() as GraphicsPath);
              }
            }

            var _matrix = new Matrix();
            var x = (float)((Position.X - mjz) * Orientation.Horizontal.Cos + (Position.Y - mka) * Orientation.Horizontal.Sin);
            _matrix.Translate(x, (float)Position.Z);
            _matrix.Rotate((float)Orientation.Vertical.Degrees);

            foreach (var path in path2)
            {
              path.Transform(_matrix);
            }

            return path2;
          }

        case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
          {
            var path2 = new List<GraphicsPath>();
            // The frame section is always included for a linear array, whatever is selected.
            var gw = ShapeGeometry.GetSectionPaths(linearray.Definition.Layout.Frame.Mechanics.FrameShape);

            foreach (var path in gw)
            {
              path2.Add((GraphicsPath)path.Clone());
            }

            var speakers = linearray.Definition.Layout.Speakers;

            for (var i = 0; i < speakers.Count; i++)
            {
              if (i == selectedSubsystem)
                continue;

              var g = speakers[i];

              var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
              var ko = ShapeGeometry.GetSectionPaths(g.Geometry.Outline, g.Origin, alpha);
              foreach (var g1 in ko)
              {
                path2.Add(g1.Clone() as GraphicsPath);
              }
            }

            var _matrix = new Matrix();
            var x = (float)((Position.X - mjz) * Orientation.Horizontal.Cos + (Position.Y - mka) * Orientation.Horizontal.Sin);
            _matrix.Translate(x, (float)Position.Z);
            _matrix.Rotate((float)Orientation.Vertical.Degrees);

            foreach (var path in path2)
            {
              path.Transform(_matrix);
            }

            return path2;

          }

        default:
          return new List<GraphicsPath>();
      }
    }

    public override List<GraphicsPath> GetLinearPaths(double mit, double miu, bool miv)
    {
      // The base class paths are collected into the same list. They are therefore moved by the
      // same matrix as the speaker sections added below.
      var path2 = base.GetLinearPaths(mit, miu, miv);
      switch (Model.SystemType)
      {
        case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
          {
            var g = loudspeaker.Definition.Speaker;

            var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
            var ko = ShapeGeometry.GetSectionPaths(g.Geometry.Outline, g.Origin, alpha);
            foreach (var g1 in ko)
            {
              path2.Add(g1.Clone() as GraphicsPath);
            }

            break;
          }

        case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
          {
            for (var i = 0; i < cluster.Definition.Speakers.Count; i++)
            {
              var g = cluster.Definition.Speakers[i];

              var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
              var ko = ShapeGeometry.GetSectionPaths(g.Geometry.Outline, g.Origin, alpha);
              foreach (var g1 in ko)
              {
                path2.Add(g1.Clone() as GraphicsPath);
              }
            }

            break;
          }

        case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
          {
            var frame = ShapeGeometry.GetSectionPaths(linearray.Definition.Layout.Frame.Mechanics.FrameShape);

            foreach (var path in frame)
            {
              path2.Add((GraphicsPath)path.Clone());
            }

            for (var i = 0; i < linearray.Definition.Layout.Speakers.Count; i++)
            {
              var g = linearray.Definition.Layout.Speakers[i];

              var alpha = new Angle(g.Angles[1] / 2 / Math.PI * 360);
              var ko = ShapeGeometry.GetSectionPaths(g.Geometry.Outline, g.Origin, alpha);
              foreach (var g1 in ko)
              {
                path2.Add(g1.Clone() as GraphicsPath);
              }
            }

            break;
          }
      }

      // This single matrix is applied after the switch, so an unknown system type still returns
      // the base paths, transformed.
      var _matrix = new Matrix();
      var x = (float)((Position.X - mit) * Orientation.Horizontal.Cos + (Position.Y - miu) * Orientation.Horizontal.Sin);
      _matrix.Translate(x, (float)Position.Z);
      _matrix.Rotate((float)Orientation.Vertical.Degrees);

      foreach (var path in path2)
      {
        path.Transform(_matrix);
      }

      return path2;
    }

    public override List<GraphicsPath> GetPathsByAngle(double mll)
    {
      // Locks SyncLock, the same lock ApplyGllConfiguration holds, so the coverage is not read
      // while a configuration is being applied.
      lock (SyncLock)
      {
        var coverage = 0.0;
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            coverage = loudspeaker.Definition.Speaker.Geometry.CoverageAngle;
            break;
          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            coverage = 0.0;
            break;
          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            coverage = 0.0;
            break;
        }

        // Only a single loudspeaker has a coverage angle. Clusters, linear arrays and a
        // non-positive coverage give an empty list.
        if (coverage <= 0)
          return new List<GraphicsPath>();

        // Converts the coverage from degrees to radians before calling the two-argument overload.
        // For example, 90° becomes π/2.
        return GetPathsByAngle(coverage * (Math.PI / 180), mll);
      }
    }

    public override void HitTest(PointF mkr)
    {
      var matrix = new Matrix();
      // Both calls prepend, so the point is first shifted down by Position.Z and then rotated by
      // the negative vertical angle. This undoes those two steps of the section transform.
      matrix.Rotate(-(float)Orientation.Vertical.Degrees);
      matrix.Translate(0f, -(float)Position.Z);

      var points = new PointF[] { mkr };
      matrix.TransformPoints(points);
      mkr = points[0];
      var path = new List<GraphicsPath>();

      var hit1 = -1;

      var numberOfSubsystems = 0;
      switch (Model.SystemType)
      {
        case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
          numberOfSubsystems = 1;
          break;
        case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
          numberOfSubsystems = cluster.Definition.SpeakerCount;
          break;
        case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
          numberOfSubsystems = linearray.Definition.Layout.SpeakerCount;
          break;
      }

      // A loudspeaker has one subsystem, index 0. Clusters and linear arrays use their speaker
      // counts.
      for (var i = 0; i < numberOfSubsystems; i++)
      {
        SpeakerModel s = null;
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            s = loudspeaker.Definition.Speaker;
            break;
          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            s = cluster.Definition.Speakers[i];
            break;
          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            s = linearray.Definition.Layout.Speakers[i];
            break;
        }

        var alpha = new Angle(s.Angles[1] / 2 / Math.PI * 360);
        path = ShapeGeometry.GetSectionPaths(s.Geometry.Outline, s.Origin, alpha);

        foreach (var graphicsPath in path)
        {
          // Every section polygon of the speaker is tested. hit1 keeps the index of the last
          // speaker containing the point.
          if (s4ge.GeometryMath.IsPointInPolygon(mkr, graphicsPath.PathPoints))
          {
            hit1 = i;
          }
        }
        // Select is called for each speaker that contains the point when its turn comes.
        // selectedSubsystem ends up as the last such index, or -1 after the selection is cleared.
        if (hit1 == i)
        {
          selection.Select(s);
        }
      }

      if (hit1 == -1)
      {
        selection.ClearSelection();
      }

      selectedSubsystem = hit1;
    }

    public override void BeginEdit()
    {
      // BeginEdit and EndEdit are meant as a pair around a batch of model changes. Both do nothing
      // while there is no model.
      if (Model == null)
        return;

      Model.BeginUpdate();
    }

    public override void EndEdit()
    {
      if (Model == null)
        return;

      Model.EndUpdate();
    }

    public override object GetModelObject()
    {
      switch (Model.SystemType)
      {
        case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
          return loudspeaker;

        case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
          return cluster;

        case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
          return linearray;

        default:
          return null;
      }
    }

    public override void NotifyChanged(object mlv, UpdateFlags mlw, NotifyMode mlx)
    {
      // Position or height changes are written to the definition and sourceProperties before the
      // base class is notified. Horizontal-angle changes are not applied here, so HandleDrag
      // applies the orientation itself.
      if (mlw.HasFlag(UpdateFlags.Position) || mlw.HasFlag(UpdateFlags.Height))
      {
        ApplyPosition();
      }

      if (mlw.HasFlag(UpdateFlags.VerticalAngle))
      {
        ApplyOrientation();
      }

      var mode = mlx;
      if (UsesPluginUndo(mlw, mlx))
      {
        mode = NotifyMode.PluginUndo;
      }

      base.NotifyChanged(mlv, mlw, mode);
    }

    /// <summary>
    /// Returns true only for a plugin, outside preview, and when the flags are not exactly
    /// HorizontalAngle. The comparison is exact, so HorizontalAngle combined with Intermediate
    /// still goes to the plugin's undo.
    /// </summary>
    private bool UsesPluginUndo(UpdateFlags ine, NotifyMode inf)
    {
      if (isPlugin == false)
        return false;

      if (inf == NotifyMode.Preview)
        return false;

      return ine != UpdateFlags.HorizontalAngle;
    }

    public override void SaveState(esbb.IValueStore ngx, string ngy)
    {
      base.SaveState(ngx, ngy);
      // The component's bytes and the autosplay settings are stored under keys derived from the
      // prefix. With prefix "C" these are "C.DLLData" and "C.AutosplaySettings".
      ngx.WriteBytes(ngy + ".DLLData", GetDllData());
      AutosplaySettings.SaveState(ngx, ngy + ".AutosplaySettings");
      SaveCommonState(ngx, ngy);
    }

    private byte[] GetDllData()
    {
      if (configuration != null)
      {
        var data = configuration.GetConfiguration();
        return data;
      }
      else
      {
        var data = externalPersistence.GetState();
        return data;
      }
    }

    public override void LoadState(esbb.IValueStore nfl, string nfm)
    {
      base.LoadState(nfl, nfm);

      // OrientationChanged is detached while the component consumes the saved bytes. Orientation
      // events raised by SetDllData therefore do not reach OnOrientationChanged, and the handler
      // is attached again right after. A missing key gives an empty byte array.
      sourceProperties.OrientationChanged -= OnOrientationChanged;

      byte[] data = nfl.ReadBytes(nfm + ".DLLData", new byte[0]);

      SetDllData(data);

      sourceProperties.OrientationChanged += OnOrientationChanged;

      AutosplaySettings.LoadState(nfl, nfm + ".AutosplaySettings");

      // After loading, the view's own position and orientation are pushed into the definition and
      // sourceProperties.
      ApplyPosition();

      ApplyOrientation();

      LoadCommonState(nfl, nfm);

      // The adapter wraps Model, so it is rebuilt after loading and handed to the controller
      // again.
      if (signalNetworkController != null)
      {
        signalNetwork = new SignalNetworkAdapter(Model);
        signalNetworkController.SignalNetwork = signalNetwork;
      }

      if (linkedView == null)
        return;

      linkedView.Source = this;
    }

    public List<BRASATRA.SoundSources.DllInterfaceTypes.TableRow> CreateReportTable()
    {
      // Only the legacy configuration builds report tables. The plugin path returns an empty list.
      if (configuration != null)
      {
        return configuration.CreateReportTable();
      }

      return new List<BRASATRA.SoundSources.DllInterfaceTypes.TableRow>();
    }

    public void SendKey(Keys ing)
    {
      if (embeddedGui == null)
        return;

      // The WinForms key code is passed to the embedded GUI as its integer value. Without an
      // embedded GUI the key is dropped.
      embeddedGui.SendKey((int)ing);
    }

    public override bool CopyFrom(ViewHost mkl)
    {
      var other = mkl as SoundSourceView;

      // Copying succeeds only between views of the same definition. In any other case the method
      // returns false and leaves this view unchanged.
      if (other == null || other.Model.DefinitionId.CompareTo(Model.DefinitionId) != 0)
        return false;

      // Height and the vertical angle are copied before base.CopyFrom. The vertical angle is a
      // copy, so the two views do not share one angle object.
      Position.Z = other.Position.Z;
      Orientation.Vertical = other.Orientation.Vertical.Copy();

      base.CopyFrom(mkl);

      var store = new esbb.PropertyStore();

      // The other view is serialised into a temporary store under the prefix "C". Only its
      // component bytes and common state are read back into this view.
      other.SaveState(store, "C");

      SetDllData(store.ReadBytes("C.DLLData", new byte[0]));

      LoadCommonState(store, "C");

      NotifyChanged(null, UpdateFlags.All, NotifyMode.Silent);

      if (signalNetworkController != null)
      {
        signalNetwork = new SignalNetworkAdapter(Model);
        signalNetworkController.SignalNetwork = signalNetwork;
      }

      if (linkedView != null)
      {
        linkedView.Source = this;
      }

      // Derived state is updated, then position and orientation are reapplied last. The definition
      // therefore ends up with this view's values after the component data has been loaded.
      UpdateDerivedState();

      ApplyPosition();

      ApplyOrientation();

      return true;
    }

    public override object Clone()
    {
      // The clone gets the same services, model, root and selection as this view.
      var clone = new SoundSourceView(Owner as SourceOwner, Model, Root, Settings, Context, selection, undoStack, progressService, optimizerFactory, importService, storageService, definitionCallback, parameterPersistence, optimizationEngine, applicationState, configurationPersistence, heightLimitAccess, autosplaySettings, averageDistanceReport, reportStorage, reportRunner);

      clone.Position = Position.Clone();
      clone.ApplyPosition();
      clone.Orientation = Orientation.Clone();

      clone.ApplyOrientation();

      clone.Label = Label;

      // Component bytes and common state move to the clone through a temporary store, the same way
      // CopyFrom does it.
      var store = new esbb.PropertyStore();
      SaveState(store, "C");
      clone.SetDllData(store.ReadBytes("C.DLLData", new byte[0]));
      clone.LoadCommonState(store, "C");

      if (clone.signalNetworkController != null)
      {
        clone.signalNetwork = new SignalNetworkAdapter(clone.Model);
        clone.signalNetworkController.SignalNetwork = clone.signalNetwork;
      }

      if (clone.linkedView != null)
      {
        clone.linkedView.Source = clone;
      }

      clone.UpdateDerivedState();

      return clone;
    }

    private void SetDllData(byte[] inh)
    {
      // Legacy components receive the bytes through configuration. Plugins receive them through
      // externalPersistence. An empty array, as passed when a key is missing, goes through
      // unchanged.
      if (configuration != null)
      {
        configuration.SetConfiguration(inh);
        return;
      }

      externalPersistence.SetState(inh);
    }

    public bool HasOptimizableSources()
    {
      IList<SpeakerModel> speakers = new List<SpeakerModel>();
      switch (Model.SystemType)
      {
        case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
          speakers.Add(loudspeaker.Definition.Speaker);
          break;
        case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
          speakers = cluster.Definition.Speakers;
          break;
        case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
          speakers = linearray.Definition.Layout.Speakers;
          break;
        default:
          break;
      }

      // A source is optimizable when any speaker has more than one geometry version, or any of its
      // filters has more than one parameter value. An unknown system type leaves the list empty
      // and returns false.
      foreach (var mod in speakers)
      {
        if (mod.Geometry.Versions.Count > 1)
          return true;

        if (mod.Filter.Filters.Any(smod => smod.Parameter.Values.Count > 1))
          return true;
      }
      return false;
    }

    protected override void HandleDrag(object mvc, double mvd, double mve, bool mvf, DragSnapping mvg, NotifyMode mvh)
    {
      // Intermediate is added to the flags on every drag step except the one that finishes the
      // drag.
      var intermediate = mvh == NotifyMode.DragFinished ? UpdateFlags.None : UpdateFlags.Intermediate;

      if (mvc == PositionHandle)
      {
        Position.X = mvd;
        Position.Y = mve;
        ApplyPosition();
        NotifyChanged(PositionHandle.GetSender(), UpdateFlags.Position | intermediate, mvh);
        return;
      }

      if (mvc != AimHandle)
        return;

      // The horizontal angle points from the source position towards the drag point. The snap
      // correction is computed on the segment from the position to the updated aim handle and
      // added in degrees.
      Orientation.Horizontal.Radians = Angle.FromDelta(mvd - Position.X, mve - Position.Y);
      UpdateAimHandle();
      Orientation.Horizontal.Degrees += DragSnapping.Snap(mvg, new[]{new esbb.Segment(
                            new PointF((float)Position.X, (float)Position.Y),
                            new PointF((float)((PointHandle)AimHandle).X, (float)((PointHandle)AimHandle).Y))}, SnapMode.Angle).Degrees;

      ApplyOrientation();
      NotifyChanged(AimHandle.GetSender(), UpdateFlags.HorizontalAngle | intermediate, mvh);
    }

    public override IEnumerable<s4co.Renderable> GetRenderables()
    {
      return RenderableFactory.Create(this);
    }

    public override void CreateCheckpoint()
    {
      // Undo checkpoints are only created on the plugin's undo stack. Legacy components ignore the
      // call.
      if (!isPlugin)
        return;

      undoStack.CreateCheckpoint();
    }

    void EditHeightLimits()
    {
      var dialog = new HeightLimitDialog();

      dialog.Text = string.Format(BRASATRA.Focus.Strings.HeightLimitDialogTitle, Label);

      // The dialog edits a copy. Cancelling, or confirming unchanged limits, leaves HeightLimits
      // and the stored settings alone.
      var limits = new HeightLimitHolder();
      HeightLimits.CopyTo(limits);
      dialog.Limits = limits;

      if (dialog.ShowDialog() != DialogResult.OK)
        return;

      if (!dialog.Limits.IsEqualTo(HeightLimits))
      {
        dialog.Limits.CopyTo(HeightLimits);

        // The confirmed limits are remembered in the application settings, then checked and
        // reported as a parameter change.
        AppSettings.Current.LastUpperHeightLimit = dialog.Limits.UpperLimit;
        AppSettings.Current.LastLowerHeightLimit = dialog.Limits.LowerLimit;

        CheckHeightLimits();
        NotifyChanged(this, UpdateFlags.Parameters, NotifyMode.External);
      }
    }

    private void OnHeightLimitsChanged(object sender, HeightLimitEventArgs inj)
    {
      // Only events whose flags are exactly Parameters rebuild the messages, and only when the
      // component accepts messages.
      if (inj.Flags != UpdateFlags.Parameters)
        return;

      if (messages == null)
        return;

      var violations = HeightLimitViolations;

      // The same externalMessages list is cleared and refilled with one message per violation. It
      // is then assigned to the component again.
      externalMessages.Clear();

      foreach (var h in violations)
      {
        var message = new BRASATRA.SoundSources.DllInterfaceTypes.Message()
        {
          Category = "HeightLimit",
          Type = BRASATRA.SoundSources.DllInterfaceTypes.MessageType.HeightLimitTransferFunctions,
          Text = HeightLimitMessages.Format(h, this)
        };

        externalMessages.Add(message);
      }

      messages.ExternalMessages = externalMessages;
    }

    private void RunAutoSplay()
    {
      new AutoSplayRunner(PinPointCollection.Owner, SplayableSystem, AutosplaySettings, new s4fgwi.WinFormsDialogService()).Run();
    }

    private void OnSignalNetworkAvailable(s4si.SignalNetworkInfo ink)
    {
      lock (NetworkLock)
      {
        // The lock keeps concurrent calls from creating two optimizers. Only the first available
        // network creates one; later calls still raise the "Network" change.
        if (Optimizer == null)
        {
          Optimizer = optimizerFactory.CreateOptimizer(Model, ink);
          Optimizer.Changed += OnOptimizerChanged;
        }
      }

      RaisePropertyChanged("Network");
    }

    private void OnOptimizerChanged(OptimizerModel.OptimizerChangeFlags inl)
    {
      // Forwards optimizer changes to a legacy filter-export optimizer. Filter sets are passed as
      // a new list, and the selected set only when its flag is present.
      if (filterExportOptimizer == null)
        return;

      if (inl.HasFlag(OptimizerModel.OptimizerChangeFlags.FilterSets))
      {
        filterExportOptimizer.FilterSets = new List<Tuple<ulong, string>>(Optimizer.FilterSets);
      }

      if (!inl.HasFlag(OptimizerModel.OptimizerChangeFlags.SelectedSet))
        return;

      filterExportOptimizer.SelectedSet = Optimizer.SelectedSet;
    }

    private void ApplyPosition()
    {
      switch (Model.SystemType)
      {
        case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
          {
            // The definition returns a position item, which is recorded in its Positions.
            // sourceProperties receives the same coordinates afterwards.
            var position = loudspeaker.Definition.SetPosition(VectorConversion.ToGll(new s3.Point3D(Position.X, Position.Y, Position.Z)));
            loudspeaker.Positions.Add(position);
            break;
          }
        case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
          {
            var position = cluster.Definition.SetPosition(VectorConversion.ToGll(new s3.Point3D(Position.X, Position.Y, Position.Z)));
            cluster.Positions.Add(position);
            break;
          }
        case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
          {
            var position = linearray.Definition.SetPosition(VectorConversion.ToGll(new s3.Point3D(Position.X, Position.Y, Position.Z)));
            ApplyLinearrayPosition(position);
            break;
          }
      }

      sourceProperties.SetPosition(Position.X, Position.Y, Position.Z);
    }

    private void ApplyLinearrayPosition(PositionItem inm)
    {
      // The flag stays raised only while the item is added. OnSpeakersChanged calls made during
      // that add skip pushing xglc data to the external GLL.
      suppressXglcSync = true;
      linearray.Positions.Add(inm);
      suppressXglcSync = false;
    }

    private void ApplyOrientation()
    {
      switch (Model.SystemType)
      {
        case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
          {
            // Unlike InitializeSourceProperties, this sends the actual rotation to both the
            // definition and sourceProperties.
            var position = loudspeaker.Definition.SetOrientation(new s3.Vector3(Orientation.Horizontal.Radians, Orientation.Vertical.Radians, Orientation.Rotation.Radians));
            loudspeaker.Positions.Add(position);
            break;
          }
        case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
          {
            var position = cluster.Definition.SetOrientation(new s3.Vector3(Orientation.Horizontal.Radians, Orientation.Vertical.Radians, Orientation.Rotation.Radians));
            cluster.Positions.Add(position);
            break;
          }
        case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
          {
            var position = linearray.Definition.SetOrientation(new s3.Vector3(Orientation.Horizontal.Radians, Orientation.Vertical.Radians, Orientation.Rotation.Radians));
            ApplyLinearrayPosition(position);
            break;
          }
      }
      sourceProperties.SetOrientation(Orientation.Horizontal.Radians, Orientation.Vertical.Radians, Orientation.Rotation.Radians);
    }

    private void ApplyGllConfiguration(byte[] inn)
    {
      // Holds SyncLock while the configuration replaces the definition state, excluding concurrent
      // GetPathsByAngle reads.
      lock (SyncLock)
      {
        switch (Model.SystemType)
        {
          case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
            {
              var position = loudspeaker.Definition.ApplyGllConfiguration(inn);
              loudspeaker.Positions.Add(position);
              break;
            }
          case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
            {
              var position = cluster.Definition.ApplyGllConfiguration(inn);
              cluster.Positions.Add(position);
              break;
            }
          case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
            {
              var position = linearray.Definition.ApplyGllConfiguration(inn);
              ApplyLinearrayPosition(position);
              break;
            }
        }
      }
    }

    private void OnGllConfigurationChanged(object ino, BRASATRA.SoundSources.DllInterfaceTypes.GllConfigurationChangedEventArgs inp)
    {
      // Events without configuration bytes are ignored.
      if (inp.Configuration == null)
        return;

      OnGllConfigurationReceived(inp.Configuration, inp.Encoding, inp.Finished);
    }

    private void OnGllConfigurationReceived(byte[] inq, int inr, bool ins)
    {
      // Unfinished transfers add Intermediate. A checkpoint is requested only when the transfer is
      // finished and the component is legacy; plugins and unfinished transfers notify silently.
      var flags = ins ? UpdateFlags.Configuration : UpdateFlags.Configuration | UpdateFlags.Intermediate;
      var mode = ins && !isPlugin ? NotifyMode.Checkpoint : NotifyMode.Silent;

      ApplyGllConfiguration(inq);

      NotifyChanged(this, flags, mode);
    }

    private void OnLabelChanged(object inu, BRASATRA.SoundSources.DllInterfaceTypes.SourceLabelChangedEventArgs inv)
    {
      NotifyChanged(this, UpdateFlags.Label, NotifyMode.External);
    }

    private void OnOrientationChanged(object inw, BRASATRA.SoundSources.DllInterfaceTypes.SourceOrientationChangedEventArgs inx)
    {
      var flags = UpdateFlags.None;

      // Each axis counts as changed only when it differs by more than 0.0001 rad. Example: a
      // stored 1.0 against 1.00005 leaves the flags empty and returns. Rotation from the event is
      // not compared or stored.
      if (Math.Abs(Orientation.Horizontal.Radians - inx.Hor) > 0.0001)
      {
        flags |= UpdateFlags.HorizontalAngle;
      }

      if (Math.Abs(Orientation.Vertical.Radians - inx.Ver) > 0.0001)
      {
        flags |= UpdateFlags.VerticalAngle;
      }

      if (flags == UpdateFlags.None)
        return;

      Orientation.Horizontal.Radians = inx.Hor;
      Orientation.Vertical.Radians = inx.Ver;

      ApplyOrientation();

      NotifyChanged(inw, flags, NotifyMode.External);
    }

    private void OnPositionChanged(object iny, BRASATRA.SoundSources.DllInterfaceTypes.SourcePositionChangedEventArgs inz)
    {
      // X and Y together set Position, and Z sets Height, each with a 0.0001 tolerance. The early
      // return needs exact equality on all three axes, so a sub-tolerance change still updates
      // Position and notifies with no flags.
      var flags = Math.Abs(Position.X - inz.X) > 0.0001 || Math.Abs(Position.Y - inz.Y) > 0.0001
        ? UpdateFlags.Position
        : UpdateFlags.None;

      if (Math.Abs(Position.Z - inz.Z) > 0.0001)
      {
        flags |= UpdateFlags.Height;
      }

      if (Position.X == inz.X && Position.Y == inz.Y && Position.Z == inz.Z)
        return;

      Position.X = inz.X;
      Position.Y = inz.Y;
      Position.Z = inz.Z;

      ApplyPosition();

      NotifyChanged(iny, flags, NotifyMode.External);

      // Height limits are checked after the new position has been applied and reported.
      CheckHeightLimits();
    }

    private void OnPinPointModeChanged(BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode ioa)
    {
      pinPointMode = ioa;
      // The pin-point mode is stored before notifying, so handlers reading PinPointMode or
      // SteeringAngle see the new mode.
      NotifyChanged(this, UpdateFlags.PinPoints, NotifyMode.External);
    }

    private void OnPinPointsChanged(int iob, int ioc)
    {
      firstPinPoint = iob;
      secondPinPoint = ioc;
      NotifyChanged(this, UpdateFlags.PinPoints, NotifyMode.External);
    }

    private void OnUnitsChanged(bool iod)
    {
      // The boolean argument is not used. Units are reapplied and a silent parameter change is
      // raised.
      ApplyUnits();
      NotifyChanged(this, UpdateFlags.Parameters, NotifyMode.Silent);
    }

    private void OnOriginChanged()
    {
      // Keeps the component's origin in line with the offset tracker. Z stays 0, as in
      // InitializeSourceProperties.
      sourceProperties.SetOrigin(esbb.OffsetTracker.X, esbb.OffsetTracker.Y, 0);
    }

    private static ReportMessageType ToReportMessageType(BRASATRA.SoundSources.DllInterfaceTypes.MessageType ioe)
    {
      // Height-limit messages become Info, amplifier limits Error and frequency-range messages
      // Warning. Any other type throws.
      switch (ioe)
      {
        case BRASATRA.SoundSources.DllInterfaceTypes.MessageType.HeightLimitTransferFunctions:
          {
            return ReportMessageType.Info;
          }

        case BRASATRA.SoundSources.DllInterfaceTypes.MessageType.AmplifierLimit:
          {
            return ReportMessageType.Error;
          }

        case BRASATRA.SoundSources.DllInterfaceTypes.MessageType.FrequencyRangeTransferFunctions:
          {
            return ReportMessageType.Warning;
          }

        default:
          throw new Exception(string.Format("Unknown message type: {0}", ioe));
      }
    }

    internal void ApplyAirProperties(double iof, double iog, double ioh, double ioi)
    {
      // Only a legacy configuration receives air properties. The four values are passed through
      // unchanged.
      if (configuration == null)
        return;

      configuration.SetAirProperties(iof, iog, ioh, ioi);
    }

    /// <summary>
    /// Given to the plugin in AttachPlugin. ApplyUnits sets the unit system on it when no legacy
    /// configuration exists.
    /// </summary>
    private class UnitConfiguration : BRASATRA.SoundSources.ICommonGuiConfiguration
    {
      private BRASATRA.SoundSources.UnitSystem activeUnitSystem;

      public BRASATRA.SoundSources.UnitSystem ActiveUnitSystem
      {
        get { return activeUnitSystem; }
        // Every assignment raises ActiveUnitSystemChanged, even when the value is the same.
        set
        {
          activeUnitSystem = value;
          s4co.EventRaiser.Raise(ActiveUnitSystemChanged);
        }
      }

      public event Action ActiveUnitSystemChanged;
    }
  }

}
