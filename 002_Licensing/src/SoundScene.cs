/*
 * Holds one acoustic project in memory: the atmosphere, the spectrum scales, the audience zones,
 * the sound sources, the section planes and the receivers, along with selection, bounds and
 * persistence. Four injected managers own the scene objects. The scene subscribes to their events
 * in the constructor, turns completed edits into one Changed event and forwards finer events under
 * its own names. Spectrum state is a set of lazily built contexts that setters null out and
 * UpdateSpectrumContext rebuilds into a SpectrumSample, which is pushed to the host, the sound
 * sources and sourceSettings. Save writes each part under one key prefix, LoadSettings reads them
 * back in a fixed order, and IsModified compares a fresh compressed save with the snapshot taken
 * by Reset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TELVETIX.SB.Base;
using eaba;
using S4.Core;
using Geometry;
using Persistence2;
using BRASATRA.Focus.Model;
using s3;
using s4lo;
using S4.Core.Data.Objects;
using Signals;
using ProcessorArrays;

namespace Licensing
{
	/// <summary>
	/// Acts as the document state: it owns the spectrum contexts and the selection, and it relays
	/// the managers' events, while the managers keep the objects themselves.
	/// </summary>
	internal class SoundScene : IDocumentState, Persistence2.IPersistable, IDisposable
	{
		/// <summary>
		/// The order of steps matters. host.Config must hold a sample before Reset, because Reset
		/// reads its MinimumPoint and Step. soundSourcesManager must exist before Reset, because
		/// Reset calls ApplyStyle on it. The sound-source handlers are attached only after Reset,
		/// so the default load inside Reset does not reach them.
		/// </summary>
		public SoundScene(IValueHolder3 valueHolder, IPageModel zoneManager, IHost sourceHost, IPageLayer receivers, IDocumentStore store, ILayerModel planes, string projectName, ISceneBuilder builder)
		{
			defaultTitle = projectName;
			// Resets the shared origin offset; LoadSettings later replaces it with the stored
			// Origin.X and Origin.Y.
			OffsetTracker.SetOffset(0.0, 0.0);
			audienceZoneManager = zoneManager;
			sectionPlaneManager = planes;
			receiverManager = receivers;
			host = sourceHost;
			earHeightSitting = 1.2;
			earHeightStanding = 1.7;
			earHeightCustom = 1.2;
			audienceZoneManager.ZoneChanged += HandleZoneChanged;
			audienceZoneManager.MembershipChanged += HandleMembershipChanged;
			audienceZoneManager.PropertyChanged += HandleProjectChanged;
			sectionPlaneManager.PlaneChanged += HandlePlaneChanged;
			sectionPlaneManager.ListChanged += HandlePlaneListChanged;
			sectionPlaneManager.ItemPropertyChanged += HandleProjectChanged;
			receiverManager.ItemChanged += HandleReceiverChanged;
			receiverManager.ListChanged += HandleReceiverListChanged;
			receiverManager.ItemPropertyChanged += HandleProjectChanged;
			PropertyChanged += HandlePropertyChanged;
			// Reading these four properties builds the lazy contexts. At this point temperature,
			// pressure and humidity are still zero, and Reset later nulls originContext so the
			// medium is rebuilt from the default atmosphere.
			SpectrumSample sample = new SpectrumSample(OriginContext, ContextA, ContextB, RenderContext);
			soundGroupManager = new GlobalNetwork();
			// A buffer with one value, seeded from the sample's step and then paused. Reset
			// rebuilds it in the same way, and UpdateSpectrumContext refreshes its first value.
			sourceSettings = new SignalBuffer(1, true, sample.MinimumPoint);
			sourceSettings.CanStart();
			sourceSettings.Values[0].CopyFrom(sample.Step);
			sourceSettings.Pause();
			networkBinding = new NetworkBinding(soundGroupManager, sourceSettings);
			// The builder creates the sound-source controller from the current sample, the
			// binding's effective settings and the shared group network. The concrete type of the
			// controller is decided by the builder.
			soundSourcesManager = builder.CreateView(sample, networkBinding.EffectiveSettings, sourceSettings, soundGroupManager, valueHolder, store);
			host.Config = sample;
			Reset();
			soundSourcesManager.ItemChanged += HandleSoundSourceChanged;
			soundSourcesManager.ItemAdded += HandleSelectionChanged;
			soundSourcesManager.ItemDataChanged += HandleProjectChanged;
			// Hands the loaded sound-source items to the host only after Reset has filled the
			// controller.
			host.Load(soundSourcesManager.Items);
		}

		/// <summary>
		/// Static members are shared by every SoundScene instance; ClearStatics sets all five to
		/// null.
		/// </summary>
		public static SoundScene Current
		{
			get;
			set;
		}

		public static PairFunc SourceLevelFunc
		{
			get;
			set;
		}

		public static ValueFunc OverallLevelFunc
		{
			get;
			set;
		}

		public static ArrayFunc BandLevelsFunc
		{
			get;
			set;
		}

		public static OutputPairHandler FrequencyRangeFunc
		{
			get;
			set;
		}

		/// <summary>
		/// The setter replaces the whole list and raises AreasUpdated. Changing the list's contents
		/// in place raises nothing.
		/// </summary>
		public IList<IShapeModel> AudienceAreas
		{
			get
			{
				return audienceAreas;
			}
			set
			{
				audienceAreas = value;
				EventRaiser.Raise(AreasUpdated);
			}
		}

		public ImageOverlay LayoutBitmap
		{
			get;
			private set;
		}
		public string FilePath { get; set; }
		/// <summary>
		/// Saves the whole project into a new compressed bag on each call and compares it with
		/// savedSnapshot. Any difference in a saved value, including the mapping lists, counts as a
		/// modification.
		/// </summary>
		public bool IsModified
		{
			get
			{
				return !savedSnapshot.ContentEquals(CreateProjectSnapshot());
			}
		}

		/// <summary>
		/// Only the render context depends on the input signal, so only that context is dropped
		/// before the sample is rebuilt and pushed out.
		/// </summary>
		public SpectrumContext.InputSignalType InputSignalType
		{
			get
			{
				return inputSignal;
			}
			set
			{
				if (inputSignal == value)
				{
					return;
				}
				inputSignal = value;
				renderContext = null;
				UpdateSpectrumContext();
			}
		}

		/// <summary>
		/// The array is cached and rebuilt only when the band count of ContextB no longer matches
		/// its length.
		/// </summary>
		public double[] AWeighting
		{
			get
			{
				if (this.aWeighting != null && ContextB.BandCount == this.aWeighting.Length)
				{
					return this.aWeighting;
				}
				this.aWeighting = new double[ContextB.BandCount];
				for (int band = 0; band < ContextB.BandCount; band++)
				{
					double frequency = ContextB.FrequencyOfBand(band);
					double f2 = frequency * frequency;
					double f4 = f2 * f2;
					// Uses the A-weighting magnitude curve, with corner frequencies of 20.6,
					// 107.7, 737.9 and 12200 Hz entering as their squares. At 1000 Hz the raw
					// ratio is about 0.794, which is about -2 dB in amplitude terms.
					this.aWeighting[band] = 148840000.0 * f4 / ((f2 + 424.36000000000007) * (f2 + 148840000.0) * Math.Sqrt(f2 + 11599.29) * Math.Sqrt(f2 + 544496.4099999999));
					// The +2.0 offset raises the curve so that the 1000 Hz band comes out at about
					// 0 dB. Lower bands come out negative.
					this.aWeighting[band] = DecibelConverter.AmplitudeToDb(this.aWeighting[band]) + 2.0;
				}
				return this.aWeighting;
			}
		}

		public BitmapRenderWorker RenderWorker
		{
			get
			{
				if (this.renderWorker != null)
				{
					return this.renderWorker;
				}
				// The worker is created once. Its Calculator keeps the OverallLevelFunc that was
				// set at that moment, so later changes to the static property do not reach an
				// existing worker.
				this.renderWorker = new BitmapRenderWorker
				{
					Calculator = OverallLevelFunc
				};
				return this.renderWorker;
			}
		}

		public BackgroundMappingWorker MappingWorker
		{
			get
			{
				if (this.mappingWorker == null)
				{
					this.mappingWorker = new BackgroundMappingWorker();
					// The shared level function is static, so it must be set before the mapping
					// worker is first created.
					BackgroundMappingWorker.SharedSettings = OverallLevelFunc;
				}
				return this.mappingWorker;
			}
		}

		/// <summary>
		/// The getter is private and only used by ContextA. The setter drops the medium, ContextA
		/// and the render context, all of which derive from this resolution. ContextB uses the
		/// fixed ReferenceResolution and is kept.
		/// </summary>
		public LogScaleFactory.LogResolution CalculationAccuracy
		{
			private get
			{
				return resolution;
			}
			set
			{
				if (resolution == value)
				{
					return;
				}
				resolution = value;
				originContext = null;
				contextA = null;
				renderContext = null;
				UpdateSpectrumContext();
			}
		}

		private PropertyStore DefaultSettings
		{
			get
			{
				if (defaultSettings == null)
				{
					defaultSettings = new PropertyStore();
				}
				return defaultSettings;
			}
		}

		private LogScaleFactory.LogResolution ReferenceResolution
		{
			get
			{
				return referenceResolution;
			}
		}

		public event Action RenderRequested;

		public event EventHandler Changed;

		public event Action<object, ProjectChangeRecord> ObjectChanged;

		public event ItemAddedHandler StageChanged;

		/// <summary>
		/// The setter raises SoundSourcesUpdated. The value may be null: LoadSettings sets null
		/// when no mapping count is stored.
		/// </summary>
		public IList<ISoundSourceItem> SoundSources
		{
			get
			{
				return soundSources;
			}
			set
			{
				soundSources = value;
				EventRaiser.Raise(SoundSourcesUpdated);
			}
		}

		/// <summary>
		/// Returns a new list on each call, so callers that edit it do not change soundSources.
		/// </summary>
		public List<object> SoundSourceObjects
		{
			get
			{
				return new List<object>(soundSources);
			}
		}

		public event Action SoundSourcesUpdated;

		public event Action AreasUpdated;

		public GlobalNetwork soundGroupManager
		{
			get;
			private set;
		}

		/// <summary>
		/// Rebuilt when the cached model was measured on a context other than the current ContextB.
		/// A new model is collapsed to a total before it is returned.
		/// </summary>
		public NoiseSpectrum NoiseLevelModel
		{
			get
			{
				if (noiseLevelModel != null && noiseLevelModel.MeasurementContext == ContextB)
				{
					return noiseLevelModel;
				}
				noiseLevelModel = new NoiseSpectrum(ContextB);
				noiseLevelModel.CollapseToTotal();
				return noiseLevelModel;
			}
		}

		/// <summary>
		/// Each Selected* view casts Selected and returns null when the selected item is of another
		/// kind.
		/// </summary>
		public AudienceZone SelectedZone
		{
			get
			{
				return Selected as AudienceZone;
			}
		}

		public ISoundSourceItem SelectedSoundSource
		{
			get
			{
				return Selected as ISoundSourceItem;
			}
		}

		public LineElement SelectedSectionPlane
		{
			get
			{
				return Selected as LineElement;
			}
		}

		public NumberedPoint SelectedReceiver
		{
			get
			{
				return Selected as NumberedPoint;
			}
		}

		public ICanvasItem Selected
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns the manager's own list, so changes to it act on the scene. Only a null manager
		/// yields a fresh empty list.
		/// </summary>
		public List<AudienceZone> AudienceZones
		{
			get
			{
				if (audienceZoneManager == null)
				{
					return new List<AudienceZone>();
				}
				return audienceZoneManager.Strokes;
			}
		}

		public List<LineElement> SectionPlanes
		{
			get
			{
				if (sectionPlaneManager == null)
				{
					return new List<LineElement>();
				}
				return sectionPlaneManager.Planes;
			}
		}

		public List<NumberedPoint> Receivers
		{
			get
			{
				if (receiverManager == null)
				{
					return new List<NumberedPoint>();
				}
				return receiverManager.Receivers;
			}
		}

		public IPageLayer ReceiverManager
		{
			get
			{
				return receiverManager;
			}
		}

		public IPageModel AudienceZoneManager
		{
			get
			{
				return audienceZoneManager;
			}
		}

		public virtual IProjectController SoundSourcesManager
		{
			get
			{
				return soundSourcesManager;
			}
		}

		public ILayerModel SectionPlaneManager
		{
			get
			{
				return sectionPlaneManager;
			}
		}

		public IHost SceneHost
		{
			get
			{
				return host;
			}
		}

		public List<ISoundSourceItem> SoundSourceItems
		{
			get
			{
				if (soundSourcesManager == null)
				{
					return new List<ISoundSourceItem>();
				}
				return soundSourcesManager.Items;
			}
		}

		public string Author
		{
			get
			{
				return author;
			}
			set
			{
				author = value;
			}
		}

		public string Company
		{
			get
			{
				return company;
			}
			set
			{
				company = value;
			}
		}

		/// <summary>
		/// Temperature, pressure and humidity setters only drop the cached medium. The new values
		/// take effect the next time OriginContext is read, for example by UpdateSpectrumContext.
		/// </summary>
		public double Humidity
		{
			get
			{
				return humidity;
			}
			set
			{
				humidity = value;
				originContext = null;
			}
		}

		public string Notes
		{
			get
			{
				return notes;
			}
			set
			{
				notes = value;
			}
		}

		public double Pressure
		{
			get
			{
				return pressure;
			}
			set
			{
				pressure = value;
				originContext = null;
			}
		}

		public double Temperature
		{
			get
			{
				return temperature;
			}
			set
			{
				temperature = value;
				originContext = null;
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public AirMedium OriginContext
		{
			get
			{
				if (originContext != null)
				{
					return originContext;
				}
				// The medium is built on ContextA and copies the current atmosphere values.
				originContext = new AirMedium(new AtmosphereState(), ContextA)
				{
					Temperature = Temperature,
					Pressure = Pressure,
					Humidity = Humidity
				};
				return originContext;
			}
		}

		public SpectrumContext RenderContext
		{
			get
			{
				if (renderContext == null)
				{
					renderContext = new SpectrumContext(inputSignal);
				}
				return renderContext;
			}
		}

		public SampledScale ContextA
		{
			get
			{
				if (contextA == null)
				{
					contextA = LogScaleFactory.Create(CalculationAccuracy);
				}
				return contextA;
			}
		}

		/// <summary>
		/// Never cleared in this class, so after the first read it stays the same instance and
		/// NoiseLevelModel is built only once.
		/// </summary>
		public SampledScale ContextB
		{
			get
			{
				if (contextB == null)
				{
					contextB = LogScaleFactory.Create(ReferenceResolution);
				}
				return contextB;
			}
		}

		/// <summary>
		/// Ear-height setters clamp negatives to 0 and act only when the clamped value differs from
		/// the old one. For example, setting -0.5 stores 0, and setting it again does nothing.
		/// Sitting, standing and custom heights map to Anchor.Start, Middle and End.
		/// </summary>
		public double EarHeightSitting
		{
			get
			{
				return earHeightSitting;
			}
			set
			{
				double previous = earHeightSitting;
				earHeightSitting = Math.Max(0.0, value);
				if (previous != earHeightSitting)
				{
					ApplyEarHeight(Anchor.Start, earHeightSitting);
					EventRaiser.Raise(EarHeightUpdated);
				}
			}
		}

		public double EarHeightStanding
		{
			get
			{
				return earHeightStanding;
			}
			set
			{
				double previous = earHeightStanding;
				earHeightStanding = Math.Max(0.0, value);
				if (previous != earHeightStanding)
				{
					ApplyEarHeight(Anchor.Middle, earHeightStanding);
					EventRaiser.Raise(EarHeightUpdated);
				}
			}
		}

		public double EarHeightCustom
		{
			get
			{
				return earHeightCustom;
			}
			set
			{
				double previous = earHeightCustom;
				earHeightCustom = Math.Max(0.0, value);
				if (previous != earHeightCustom)
				{
					ApplyEarHeight(Anchor.End, earHeightCustom);
					EventRaiser.Raise(EarHeightUpdated);
				}
			}
		}

		public event Action<object, ProjectChangedEventArgs2> PropertyChanged;

		public event Action EarHeightUpdated;

		public event EventHandler Saved;

		public event EventHandler OwnerChanged;

		public event ItemEventHandler SelectionChanged;

		public event Action<object, ChangeStatus> ZoneChanged;

		public event Action<object, ProjectStageChangeArgs> ObjectChangedEvent;

		public event Action<object, ProjectStageChangeArgs> ProjectChanged;

		/// <summary>
		/// Gathers items in the order zones, sound sources, section planes, receivers. Each item is
		/// cast to ICanvasItem, and the cast throws for any item that does not implement it.
		/// </summary>
		public List<ICanvasItem> GetAllObjects()
		{
			List<ICanvasItem> items = new List<ICanvasItem>();
			for (int i = 0; i < AudienceZoneManager.Strokes.Count; i++)
			{
				items.Add((ICanvasItem)AudienceZoneManager.Strokes[i]);
			}
			for (int j = 0; j < SoundSourcesManager.Count; j++)
			{
				items.Add((ICanvasItem)SoundSourcesManager.Items[j]);
			}
			for (int k = 0; k < SectionPlaneManager.Count; k++)
			{
				items.Add((ICanvasItem)SectionPlaneManager.Planes[k]);
			}
			for (int l = 0; l < ReceiverManager.Count; l++)
			{
				items.Add((ICanvasItem)ReceiverManager.Receivers[l]);
			}
			return items;
		}

		/// <summary>
		/// The zone bounds are used only as the starting rectangle. The first non-empty rectangle
		/// of zones, sources, planes and receivers is the seed, and the non-empty source, plane,
		/// receiver and geometry rectangles are then unioned into it. For example, zones {0,0,5,5}
		/// and receivers {10,10,2,2} give {0,0,12,12}.
		/// </summary>
		public RectangleF GetBounds()
		{
			RectangleF rectangleF = GetGeometryBounds();
			RectangleF rectangleF2 = audienceZoneManager.GetBounds();
			RectangleF rectangleF3 = soundSourcesManager.GetBounds();
			RectangleF rectangleF4 = sectionPlaneManager.GetBounds();
			RectangleF rectangleF5 = receiverManager.GetBounds();
			RectangleF rectangleF6 = (rectangleF2 != RectangleF.Empty) ? rectangleF2 : ((rectangleF3 != RectangleF.Empty) ? rectangleF3 : ((rectangleF4 != RectangleF.Empty) ? rectangleF4 : rectangleF5));
			rectangleF6 = Enumerable.Aggregate<RectangleF, RectangleF>(Enumerable.Where<RectangleF>(new RectangleF[]
			{
				rectangleF3,
				rectangleF4,
				rectangleF5,
				rectangleF
			}, (RectangleF rectangleF7) => rectangleF7 != RectangleF.Empty), rectangleF6, RectangleF.Union);
			if (!(rectangleF6 == RectangleF.Empty))
			{
				return rectangleF6;
			}
			// When nothing has bounds, returns a 10 by 10 square from (-10,-10) to (0,0).
			return new RectangleF(-10f, -10f, 10f, 10f);
		}

		/// <summary>
		/// If the zone measure is NaN, returns the source zoom. If the source zoom is NaN, returns
		/// the zone measure. In both cases the receiver maximum is not considered. Otherwise
		/// returns the largest of the three values.
		/// </summary>
		public double GetMaxRadius()
		{
			double zoneMeasure = audienceZoneManager.GetMaxMeasure();
			double sourceZoom = soundSourcesManager.GetZoom();
			double receiverMaximum = receiverManager.GetMaximum();
			if (double.IsNaN(zoneMeasure))
			{
				return sourceZoom;
			}
			if (double.IsNaN(sourceZoom))
			{
				return zoneMeasure;
			}
			return Math.Max(Math.Max(zoneMeasure, sourceZoom), receiverMaximum);
		}

		/// <summary>
		/// The gain setting is applied after LoadSettings because it inspects the sound sources
		/// that LoadSettings has just loaded.
		/// </summary>
		public void Load(Persistence2.IValueStore store, string key)
		{
			LoadSettings(store, key);
			ApplyGroupGainSetting();
		}

		protected virtual void LoadSettings(Persistence2.IValueStore store, string key)
		{
			// Clearing the selection first unhooks the old item's Changed2 handler before the
			// objects are replaced.
			SetSelected(this, null);
			// Each Read takes the current value as its fallback, so keys missing from the store
			// leave those settings unchanged.
			this.temperature = SettingsExtensions.Read(store, key, "Temperature", this.Temperature);
			this.humidity = SettingsExtensions.Read(store, key, "Humidity", this.Humidity);
			this.pressure = SettingsExtensions.Read(store, key, "Pressure", this.Pressure);
			this.author = SettingsExtensions.Read(store, key, "Author", this.Author);
			this.company = SettingsExtensions.Read(store, key, "Company", this.Company);
			this.title = SettingsExtensions.Read(store, key, "Title", this.Title);
			this.notes = SettingsExtensions.Read(store, key, "Notes", this.Notes);
			OffsetTracker.SetOffset(SettingsExtensions.Read(store, key, "Origin.X", 0.0), SettingsExtensions.Read(store, key, "Origin.Y", 0.0));
			// Ear heights are read straight into the fields, which bypasses the clamp and
			// EarHeightUpdated. They are applied to the zones at 718–720, after the zones are
			// loaded.
			this.earHeightSitting = SettingsExtensions.Read(store, key, "EarHeightSitting", this.earHeightSitting);
			this.earHeightStanding = SettingsExtensions.Read(store, key, "EarHeightStanding", this.earHeightStanding);
			this.earHeightCustom = SettingsExtensions.Read(store, key, "EarHeightCustom", this.earHeightCustom);
			this.NoiseLevelModel.Load(store, string.Format("{0}.{1}", key, "NoiseLevel"));
			this.LayoutBitmap.Load(store, string.Format("{0}.{1}", key, "LayoutBitmap"));
			KeyPath dataKey = new KeyPath(key);
			try
			{
				// A failing read of the group network, for any reason, leaves the existing
				// soundGroupManager in place. Only the separately stored filter string is then
				// applied to it.
				this.soundGroupManager = (GlobalNetwork)ColorServices.Read(store.PrimaryStore, dataKey + GlobalKey, store.SecondaryStore);
			}
			catch (Exception)
			{
				FilterSpec filter = SoundSourceBase.ParseFilter(SettingsExtensions.Read(store, key, "SoundSourcesManager.GlobalFilter", ""));
				this.soundGroupManager.Network.SetFilter(filter);
			}
			// The old binding is detached before a new one is made, because soundGroupManager may
			// now be a different object. ApplyStyle then hands the new effective settings to the
			// sound sources.
			if (this.networkBinding != null)
			{
				this.networkBinding.Detach();
			}
			this.networkBinding = new NetworkBinding(this.soundGroupManager, this.sourceSettings);
			this.soundSourcesManager.ApplyStyle(this.networkBinding.EffectiveSettings, this.sourceSettings, this.soundGroupManager);
			// Planes and receivers are cleared and zones reset before anything is loaded, so a
			// load replaces the content instead of adding to it.
			this.sectionPlaneManager.Clear();
			this.receiverManager.Clear();
			this.audienceZoneManager.Reset();
			this.audienceZoneManager.Load(store, string.Format("{0}.{1}", key, "AudienceZoneManager"));
			this.ApplyEarHeight(Anchor.Start, this.earHeightSitting);
			this.ApplyEarHeight(Anchor.Middle, this.earHeightStanding);
			this.ApplyEarHeight(Anchor.End, this.earHeightCustom);
			// A count of -1 means the key is absent. In that case audienceAreas keeps its current
			// list. Stored ids that match no area are skipped.
			int areaCount = SettingsExtensions.Read(store, key, "MappingAudienceAreas.Count", -1);
			if (areaCount >= 0)
			{
				this.audienceAreas = new List<IShapeModel>();
				for (int i = 0; i < areaCount; i++)
				{
					Guid guid = new Guid(SettingsExtensions.Read(store, key, "MappingAudienceAreas[" + i.ToString() + "].Guid", ""));
					IShapeModel shape = this.AudienceZoneManager.FindAreaById(guid);
					if (shape != null)
					{
						this.AudienceAreas.Add(shape);
					}
				}
			}
			EventRaiser.Raise(this.AreasUpdated);
			this.soundSourcesManager.Load(store, string.Format("{0}.{1}", key, "SoundSourcesManager"));
			this.sectionPlaneManager.Load(store, string.Format("{0}.{1}", key, "SectionPlaneManager"));
			this.receiverManager.Load(store, string.Format("{0}.{1}", key, "ReceiverManager"));
			// numberShift is 1 if any zone receiver carries number 0, else 0; adding it to every zone
			// receiver shifts the numbering so that none stays at 0 before they are added to the
			// receiver list.
			int numberShift = Enumerable.Any<AudienceZone>(this.AudienceZones, (AudienceZone x) => Enumerable.Any<IShapeModel>(x.Geometry.Areas, (IShapeModel y) => Enumerable.Any<NumberedPoint>(y.Receivers, (NumberedPoint z) => z.Number == 0))) ? 1 : 0;
			// Zone receivers are added to the receiver list only after the receiver manager was
			// cleared and loaded, so they appear after the stand-alone receivers. A copy of the
			// zones is enumerated, because the receiver list's listeners (the object list) sort them.
			foreach (AudienceZone current in this.AudienceZones.ToList())
			{
				for (int j = 0; j < current.Geometry.AreaCount; j++)
				{
					foreach (NumberedPoint current2 in current.Geometry.GetArea(j).Receivers)
					{
						current2.Number += numberShift;
						this.receiverManager.Add(current2);
					}
				}
			}
			// Unlike the area mapping, an absent count here sets soundSources to null. Save writes
			// no count for a null list, so null survives a save and load.
			int sourceCount = SettingsExtensions.Read(store, key, "MappingSoundsources.Count", -1);
			if (sourceCount < 0)
			{
				this.soundSources = null;
			}
			else
			{
				this.soundSources = new List<ISoundSourceItem>();
				for (int k = 0; k < sourceCount; k++)
				{
					Guid guid2 = new Guid(SettingsExtensions.Read(store, key, "MappingSoundsources[" + k.ToString() + "].Guid", ""));
					ISoundSourceItem item = this.SoundSourcesManager.FindItem(guid2);
					if (item != null)
					{
						this.soundSources.Add(item);
					}
				}
			}
			EventRaiser.Raise(this.SoundSourcesUpdated);
			// Pauses the buffer and requests a render once everything has been loaded.
			this.sourceSettings.Pause();
			this.RaiseRenderRequested();
		}

		/// <summary>
		/// Enables group cabinet gains in the global settings if any editable source has a locked
		/// track. This method never turns the flag off.
		/// </summary>
		private void ApplyGroupGainSetting()
		{
			if (Enumerable.Any<IEditableSoundSource>(Enumerable.OfType<IEditableSoundSource>(this.SoundSourceItems), (IEditableSoundSource m) => m.Track.IsLocked))
			{
				MainForm.Settings2.GroupCabinetGainsEnabled = true;
			}
		}

		/// <summary>
		/// When the Spectrum flag is set, the sample is rebuilt before listeners run, so they see
		/// the new configuration. HandlePropertyChanged is one of these listeners and pushes the
		/// atmosphere to the sources.
		/// </summary>
		public void RaiseProperty(ProjectChangedEventArgs2 args)
		{
			if ((args.type & Access.Spectrum) == Access.Spectrum)
			{
				this.UpdateSpectrumContext();
			}
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, args);
			}
		}

		public void RaiseOwnerChanged(object sender)
		{
			if (this.OwnerChanged != null)
			{
				this.OwnerChanged(sender, new EventArgs());
			}
		}

		/// <summary>
		/// Writes the same keys that LoadSettings reads, under the same prefix. The mapping lists
		/// are written as a count followed by indexed Guid strings.
		/// </summary>
		public void Save(Persistence2.IValueStore store, string key)
		{
			SettingsExtensions.Write(store, key, "Temperature", this.Temperature);
			SettingsExtensions.Write(store, key, "Pressure", this.Pressure);
			SettingsExtensions.Write(store, key, "Humidity", this.Humidity);
			SettingsExtensions.Write(store, key, "Author", this.Author);
			SettingsExtensions.Write(store, key, "Company", this.Company);
			SettingsExtensions.Write(store, key, "Notes", this.Notes);
			SettingsExtensions.Write(store, key, "Title", this.Title);
			SettingsExtensions.Write(store, key, "Origin.X", OffsetTracker.OffsetX);
			SettingsExtensions.Write(store, key, "Origin.Y", OffsetTracker.OffsetY);
			SettingsExtensions.Write(store, key, "EarHeightSitting", this.EarHeightSitting);
			SettingsExtensions.Write(store, key, "EarHeightStanding", this.EarHeightStanding);
			SettingsExtensions.Write(store, key, "EarHeightCustom", this.EarHeightCustom);
			this.NoiseLevelModel.Save(store, string.Format("{0}.{1}", key, "NoiseLevel"));
			this.LayoutBitmap.Save(store, string.Format("{0}.{1}", key, "LayoutBitmap"));
			KeyPath dataKey = new KeyPath(key);
			// The group network goes to the primary store under the key prefix plus "Glob".
			ColorServices.Write(this.soundGroupManager, store.PrimaryStore, dataKey + GlobalKey, store.Archive);
			this.audienceZoneManager.Save(store, string.Format("{0}.{1}", key, "AudienceZoneManager"));
			this.soundSourcesManager.Save(store, string.Format("{0}.{1}", key, "SoundSourcesManager"));
			this.sectionPlaneManager.Save(store, string.Format("{0}.{1}", key, "SectionPlaneManager"));
			this.receiverManager.Save(store, string.Format("{0}.{1}", key, "ReceiverManager"));
			if (this.SoundSources != null)
			{
				SettingsExtensions.Write(store, key, "MappingSoundsources.Count", this.SoundSources.Count);
				for (int i = 0; i < this.SoundSources.Count; i++)
				{
					SettingsExtensions.Write(store, key, "MappingSoundsources[" + i.ToString() + "].Guid", this.SoundSources[i].Identifier.ToString());
				}
			}
			if (this.AudienceAreas != null)
			{
				SettingsExtensions.Write(store, key, "MappingAudienceAreas.Count", this.AudienceAreas.Count);
				for (int j = 0; j < this.AudienceAreas.Count; j++)
				{
					SettingsExtensions.Write(store, key, "MappingAudienceAreas[" + j.ToString() + "].Guid", this.AudienceAreas[j].Identifier.ToString());
				}
			}
			// The filter is also written as a plain string, which is the fallback LoadSettings
			// uses when the network cannot be read.
			SettingsExtensions.Write(store, key, "SoundSourcesManager.GlobalFilter", SoundSourceBase.FormatFilter(this.soundGroupManager.Network.GetFilter()));
		}

		/// <summary>
		/// Pushes the current settings to the sources, detaches the binding and then finishes both
		/// workers. Each worker getter creates its worker if none exists yet.
		/// </summary>
		public void Dispose()
		{
			this.soundSourcesManager.ApplyStyle(this.networkBinding.EffectiveSettings, this.sourceSettings, this.soundGroupManager);
			this.networkBinding.Detach();
			this.MappingWorker.Process();
			this.RenderWorker.Stop();
		}

		public bool HasSoundSources()
		{
			return this.SoundSources != null && this.SoundSources.Count > 0;
		}

		/// <summary>
		/// Renumbers the point until its number is free, then adds it. The first clash restarts
		/// numbering at 1, and each further clash adds 1. For example, with receivers 1, 2 and 4, a
		/// point numbered 2 becomes 1, then 2, then 3, and is added as 3. A point with a free
		/// number keeps that number.
		/// </summary>
		public void ResolveNoiseLevels(NumberedPoint point)
		{
			bool firstClash = true;
			bool clash;
			do
			{
				clash = false;
				if (!this.Receivers.All((NumberedPoint el) => el.Number != point.Number))
				{
					if (firstClash)
					{
						point.Number = 1;
						firstClash = false;
					}
					else
					{
						point.Number++;
					}
					clash = true;
				}
			}
			while (clash);
			this.receiverManager.Add(point);
		}

		public void RemoveReceiver(NumberedPoint point)
		{
			this.receiverManager.Remove(point);
		}

		/// <summary>
		/// Concatenates each zone's hits in zone order; with no zones the list is empty.
		/// </summary>
		public List<Sample> GetSoundSourceFrames(double x1, double y1, double x2, double y2, ViewFlags2 flags, double step)
		{
			List<Sample> hits = new List<Sample>();
			foreach (AudienceZone current in this.AudienceZones)
			{
				hits.AddRange(current.GetHitsInRange(x1, y1, x2, y2, flags, step));
			}
			return hits;
		}

		/// <summary>
		/// Selecting the item that is already selected does nothing and raises no event. The
		/// Changed2 handler is moved from the old item to the new one, so only the selected item
		/// feeds ObjectChangedEvent.
		/// </summary>
		public void SetSelected(object sender, ICanvasItem item)
		{
			if (this.Selected == item)
			{
				return;
			}
			if (this.Selected != null)
			{
				this.Selected.Changed2 -= this.HandleSelectedItemChanged;
				if (this.Selected is BoxArrayModel)
				{
					((BoxArrayModel)this.Selected).SetSelectedInTopview(false);
				}
			}
			this.Selected = item;
			if (this.Selected != null)
			{
				this.Selected.Changed2 += this.HandleSelectedItemChanged;
				if (this.Selected is BoxArrayModel)
				{
					((BoxArrayModel)this.Selected).SetSelectedInTopview(true);
				}
			}
			this.RaiseOwnerChanged(sender);
		}
		ValueFunc IDocumentState.ValueFunction
		{
			get
			{
				return OverallLevelFunc;
			}
		}

		/// <summary>
		/// Restores the defaults and then rebuilds the group network, the buffer and the binding in
		/// the constructor's order. host.Config must already be set before this runs.
		/// </summary>
		public void Reset()
		{
			this.LayoutBitmap = new ImageOverlay();
			this.earHeightStanding = 1.7;
			this.earHeightSitting = 1.2;
			this.earHeightCustom = 1.2;
			this.temperature = 20.0;
			this.humidity = 60.0;
			this.pressure = 101000.0;
			this.author = "";
			this.company = "";
			this.notes = "";
			this.title = this.defaultTitle;
			this.FilePath = "";
			this.SetSelected(this, null);
			this.soundGroupManager = new GlobalNetwork();
			this.sourceSettings = new SignalBuffer(1, true, this.host.Config.MinimumPoint);
			this.sourceSettings.CanStart();
			this.sourceSettings.Values[0].CopyFrom(this.host.Config.Step);
			this.sourceSettings.Pause();
			if (this.networkBinding != null)
			{
				this.networkBinding.Detach();
			}
			this.networkBinding = new NetworkBinding(this.soundGroupManager, this.sourceSettings);
			this.soundSourcesManager.ApplyStyle(this.networkBinding.EffectiveSettings, this.sourceSettings, this.soundGroupManager);
			this.audienceZoneManager.Reset();
			this.sectionPlaneManager.Clear();
			this.NoiseLevelModel.CollapseToTotal();
			// DefaultSettings is not written anywhere in this class, so unless the store already
			// holds keys, each read falls back to the defaults just set. The absent mapping counts
			// then leave the areas unchanged and set soundSources to null.
			this.Load(this.DefaultSettings, "DefaultProject");
			// The snapshot is taken right after the default load, so IsModified is false until
			// something changes.
			this.SnapshotProject();
			// Drops the medium and render context so they are rebuilt from the reset atmosphere,
			// and then hands the atmosphere to the sources.
			this.originContext = null;
			this.renderContext = null;
			this.soundSourcesManager.Move(this.Temperature, this.Pressure, this.Humidity);
			this.RaiseRenderRequested();
		}

		/// <summary>
		/// Returns RectangleF.Empty until SetSelectionRect provides a holder. Otherwise the bounds'
		/// min and max corners become a float rectangle whose width and height are max minus min.
		/// </summary>
		private RectangleF GetGeometryBounds()
		{
			RectangleF empty = RectangleF.Empty;
			if (this.geometryHolder != null)
			{
				global::Geometry.BoundingBox bounds = this.geometryHolder.CreateBoundsCalculator().CalculateBounds();
				empty = new RectangleF(Convert.ToSingle(bounds.Min.X), Convert.ToSingle(bounds.Min.Y), Convert.ToSingle(bounds.Max.X - bounds.Min.X), Convert.ToSingle(bounds.Max.Y - bounds.Min.Y));
			}
			return empty;
		}

		/// <summary>
		/// Uses the "Project" key that CreateProjectSnapshot also uses, so snapshot bytes can be
		/// loaded back. Listeners are then notified with Access.All.
		/// </summary>
		public void LoadProject(CompressedBytes data)
		{
			PropertyStore bag = new PropertyStore();
			bag.Decompress(data);
			this.Load(bag, "Project");
			this.RaiseProperty(new ProjectChangedEventArgs2(Access.All));
		}

		/// <summary>
		/// Saved listeners run before Changed listeners.
		/// </summary>
		public void RaiseSaved()
		{
			if (this.Saved != null)
			{
				this.Saved(this, new EventArgs());
			}
			this.RaiseChanged();
		}

		public void SnapshotProject()
		{
			this.savedSnapshot = this.CreateProjectSnapshot();
		}

		/// <summary>
		/// Selectable lists keep the other items in their original order and append the selected
		/// item last. Nothing is appended when the selection is of another kind.
		/// </summary>
		public List<AudienceZone> GetSelectableZones()
		{
			List<AudienceZone> ordered = Enumerable.ToList<AudienceZone>(Enumerable.Where<AudienceZone>(this.audienceZoneManager.Strokes, (AudienceZone x) => !x.Equals(this.Selected)));
			if (this.Selected is AudienceZone)
			{
				ordered.Add(this.Selected as AudienceZone);
			}
			return ordered;
		}

		public List<LineElement> GetSelectableSectionPlanes()
		{
			List<LineElement> ordered = Enumerable.ToList<LineElement>(Enumerable.Where<LineElement>(this.sectionPlaneManager.Planes, (LineElement x) => !x.Equals(this.Selected)));
			if (this.Selected is LineElement)
			{
				ordered.Add(this.Selected as LineElement);
			}
			return ordered;
		}

		public List<ISoundSourceItem> GetSelectableSoundSources()
		{
			List<ISoundSourceItem> ordered = Enumerable.ToList<ISoundSourceItem>(Enumerable.Where<ISoundSourceItem>(this.soundSourcesManager.Items, (ISoundSourceItem x) => !x.Equals(this.Selected)));
			if (this.Selected is ISoundSourceItem)
			{
				ordered.Add(this.Selected as ISoundSourceItem);
			}
			return ordered;
		}

		/// <summary>
		/// Ordered lists are the reverse case: the selected item goes first, and the others keep
		/// their order.
		/// </summary>
		public List<ISoundSourceItem> GetSoundSourcesOrdered()
		{
			List<ISoundSourceItem> ordered = new List<ISoundSourceItem>();
			foreach (ISoundSourceItem current in this.soundSourcesManager.Items)
			{
				if (current.Equals(this.Selected))
				{
					ordered.Insert(0, current);
				}
				else
				{
					ordered.Add(current);
				}
			}
			return ordered;
		}

		public List<LineElement> GetSectionPlanesOrdered()
		{
			List<LineElement> ordered = new List<LineElement>();
			foreach (LineElement current in this.sectionPlaneManager.Planes)
			{
				if (current.Equals(this.Selected))
				{
					ordered.Insert(0, current);
				}
				else
				{
					ordered.Add(current);
				}
			}
			return ordered;
		}

		public List<NumberedPoint> GetReceiversOrdered()
		{
			List<NumberedPoint> ordered = new List<NumberedPoint>();
			foreach (NumberedPoint current in this.receiverManager.Receivers)
			{
				if (current.Equals(this.Selected))
				{
					ordered.Insert(0, current);
				}
				else
				{
					ordered.Add(current);
				}
			}
			return ordered;
		}

		public List<NumberedPoint> GetSelectableReceivers()
		{
			List<NumberedPoint> ordered = Enumerable.ToList<NumberedPoint>(Enumerable.Where<NumberedPoint>(this.receiverManager.Receivers, (NumberedPoint x) => !x.Equals(this.Selected)));
			if (this.Selected is NumberedPoint)
			{
				ordered.Add(this.Selected as NumberedPoint);
			}
			return ordered;
		}

		public void RemoveSectionPlane(LineElement plane)
		{
			this.sectionPlaneManager.Add(plane);
		}

		/// <summary>
		/// After removing an item, the item at the same index is selected, clamped to the new last
		/// item. For example, deleting C from zones [A,B,C] selects B. When that list is empty,
		/// each kind falls back to the first item of the other kinds in its own order, and then to
		/// no selection.
		/// </summary>
		public void DeleteSelected()
		{
			if (this.Selected is AudienceZone)
			{
				int index = this.AudienceZones.IndexOf(this.SelectedZone);
				int i = 0;
				// The zone's receivers leave the receiver list before the zone is removed. The
				// inner loop ends only once removing through receiverManager empties the area's
				// own list.
				while (i < this.SelectedZone.Geometry.AreaCount)
				{
					while (this.SelectedZone.Geometry.GetArea(i).Receivers.Count > 0)
					{
						this.receiverManager.Remove(this.SelectedZone.Geometry.GetArea(i).Receivers[0]);
					}
					i++;
				}
				this.audienceZoneManager.RemoveZone(this.Selected as AudienceZone);
				// Deleting the only zone gives Math.Min(-1, 0) = -1, which moves on to the planes,
				// then sources, then receivers.
				index = Math.Min(this.AudienceZones.Count - 1, index);
				if (index > -1)
				{
					this.SetSelected(this, this.AudienceZones[index]);
					return;
				}
				if (this.SectionPlanes.Count > 0)
				{
					this.SetSelected(this, this.SectionPlanes[0]);
					return;
				}
				if (this.SoundSourceItems.Count > 0)
				{
					this.SetSelected(this, this.SoundSourceItems[0]);
					return;
				}
				if (this.Receivers.Count > 0)
				{
					this.SetSelected(this, this.Receivers[0]);
					return;
				}
				this.SetSelected(this, null);
				return;
			}
			else if (this.Selected is ISoundSourceItem)
			{
				// A sound source falls back to receivers, then zones, then planes.
				int index = this.SoundSourceItems.IndexOf(this.SelectedSoundSource);
				this.RemoveSoundSource(this.SelectedSoundSource);
				index = Math.Min(this.SoundSourceItems.Count - 1, index);
				if (index > -1)
				{
					this.SetSelected(this, this.SoundSourceItems[index]);
					return;
				}
				if (this.Receivers.Count > 0)
				{
					this.SetSelected(this, this.Receivers[0]);
					return;
				}
				if (this.AudienceZones.Count > 0)
				{
					this.SetSelected(this, this.AudienceZones[0]);
					return;
				}
				if (this.SectionPlanes.Count > 0)
				{
					this.SetSelected(this, this.SectionPlanes[0]);
					return;
				}
				this.SetSelected(this, null);
				return;
			}
			else if (this.Selected is LineElement)
			{
				// A section plane falls back to sources, then receivers, then zones.
				int index = this.SectionPlanes.IndexOf(this.SelectedSectionPlane);
				this.sectionPlaneManager.Remove(this.SelectedSectionPlane);
				index = Math.Min(this.SectionPlanes.Count - 1, index);
				if (index > -1)
				{
					this.SetSelected(this, this.SectionPlanes[index]);
					return;
				}
				if (this.SoundSourceItems.Count > 0)
				{
					this.SetSelected(this, this.SoundSourceItems[0]);
					return;
				}
				if (this.Receivers.Count > 0)
				{
					this.SetSelected(this, this.Receivers[0]);
					return;
				}
				if (this.AudienceZones.Count > 0)
				{
					this.SetSelected(this, this.AudienceZones[0]);
					return;
				}
				this.SetSelected(this, null);
				return;
			}
			else
			{
				if (this.Selected is NumberedPoint)
				{
					// A receiver falls back to zones, then planes, then sources. Selections of any
					// other type are left unchanged.
					int index = this.Receivers.IndexOf(this.SelectedReceiver);
					this.receiverManager.Remove(this.SelectedReceiver);
					index = Math.Min(this.Receivers.Count - 1, index);
					if (index > -1)
					{
						this.SetSelected(this, this.Receivers[index]);
						return;
					}
					if (this.AudienceZones.Count > 0)
					{
						this.SetSelected(this, this.AudienceZones[0]);
						return;
					}
					if (this.SectionPlanes.Count > 0)
					{
						this.SetSelected(this, this.SectionPlanes[0]);
						return;
					}
					if (this.SoundSourceItems.Count > 0)
					{
						this.SetSelected(this, this.SoundSourceItems[0]);
						return;
					}
					this.SetSelected(this, null);
				}
				return;
			}
		}

		private void RemoveSoundSource(ISoundSourceItem item)
		{
			this.soundSourcesManager.Remove(item);
		}

		/// <summary>
		/// Serialises the whole project through Save into a fresh bag and compresses it. This is
		/// the snapshot stored by SnapshotProject and compared by IsModified.
		/// </summary>
		public CompressedBytes CreateProjectSnapshot()
		{
			PropertyStore bag = new PropertyStore();
			this.Save(bag, "Project");
			return bag.Compress(true);
		}

		/// <summary>
		/// Searches zones, sources, receivers and planes in that order and selects the first match.
		/// If no id matches, the selection is cleared.
		/// </summary>
		public void SelectByGuid(Guid id)
		{
			for (int i = 0; i < this.AudienceZoneManager.Strokes.Count; i++)
			{
				if (this.AudienceZoneManager.Strokes[i].Identifier == id)
				{
					this.SetSelected(this, this.AudienceZoneManager.Strokes[i]);
					return;
				}
			}
			for (int j = 0; j < this.SoundSourcesManager.Count; j++)
			{
				if (this.SoundSourcesManager.Items[j].Identifier == id)
				{
					this.SetSelected(this, this.SoundSourcesManager.Items[j]);
					return;
				}
			}
			foreach (NumberedPoint current in this.Receivers)
			{
				if (!(current.Identifier != id))
				{
					this.SetSelected(this, current);
					return;
				}
			}
			foreach (LineElement current2 in this.SectionPlanes)
			{
				if (!(current2.Identifier != id))
				{
					this.SetSelected(this, current2);
					return;
				}
			}
			this.SetSelected(this, null);
		}

		/// <summary>
		/// A null area list counts as not containing the area.
		/// </summary>
		public bool ContainsAudienceArea(IShapeModel area)
		{
			return this.AudienceAreas != null && this.AudienceAreas.Contains(area);
		}

		private void RaiseRenderRequested()
		{
			// Copies the delegate into a local before the null check and the call.
			Action action = this.RenderRequested;
			if (action != null)
			{
				action();
			}
		}

		private void HandleProjectChanged(object sender, ProjectStageChangeArgs args)
		{
			if (this.ProjectChanged != null)
			{
				this.ProjectChanged(sender, args);
			}
		}

		/// <summary>
		/// Attached to the scene's own PropertyChanged in the constructor, so every RaiseProperty
		/// passes the current temperature, pressure and humidity to the sources.
		/// </summary>
		private void HandlePropertyChanged(object sender, ProjectChangedEventArgs2 args)
		{
			this.soundSourcesManager.Move(this.Temperature, this.Pressure, this.Humidity);
		}

		private void HandlePlaneListChanged(object sender, ChangeState args)
		{
			if (!args.IsVisible)
			{
				this.RaiseChanged();
			}
		}

		private void HandleMembershipChanged(object sender, FlagAndTarget args)
		{
			if (!args.IsEnabled)
			{
				this.RaiseChanged();
			}
		}

		/// <summary>
		/// ZoneChanged is forwarded for every list change, while Changed is raised only when
		/// args.IsAdded is false.
		/// </summary>
		private void HandleReceiverListChanged(object sender, ChangeStatus args)
		{
			if (this.ZoneChanged != null)
			{
				this.ZoneChanged(sender, args);
			}
			if (!args.IsAdded)
			{
				this.RaiseChanged();
			}
		}

		/// <summary>
		/// The point is taken from the sender, or from the Display of a dragged handle. Its
		/// MeasureBounds is given the bounds of the whole scene.
		/// </summary>
		private void HandleReceiverChanged(object sender, ProjectChangeRecord args)
		{
			NumberedPoint point = (sender is NumberedPoint) ? (sender as NumberedPoint) : ((args.Source is DraggableHandle) ? (((DraggableHandle)args.Source).Display as NumberedPoint) : null);
			if (point != null)
			{
				point.MeasureBounds(this.GetBounds());
			}
			if (this.ObjectChanged != null)
			{
				this.ObjectChanged(sender, args);
			}
			// As in the other handlers, only finished drags, GUI edits and finished drawings raise
			// Changed, so intermediate drag updates do not. A change sent by an AudienceZone
			// raises no Changed here.
			if (args.Stage == ProjectChangedStage.FinishedDragging || args.Stage == ProjectChangedStage.FromGUI || args.Stage == ProjectChangedStage.FinishedDrawing)
			{
				if (!(sender is AudienceZone))
				{
					this.RaiseChanged();
				}
			}
		}

		private void HandleSoundSourceChanged(object sender, ProjectChangeNotice args)
		{
			if (args.ChangedStage == ProjectChangedStage.FinishedDragging || args.ChangedStage == ProjectChangedStage.FromGUI || args.ChangedStage == ProjectChangedStage.FinishedDrawing)
			{
				this.RaiseChanged();
			}
		}

		private void HandleZoneChanged(object sender, AudienceZoneChangedEventArgs2 args)
		{
			if (this.StageChanged != null)
			{
				this.StageChanged(sender, args);
			}
			if (args.Stage == ProjectChangedStage.FinishedDragging || args.Stage == ProjectChangedStage.FromGUI || args.Stage == ProjectChangedStage.FinishedDrawing)
			{
				this.RaiseChanged();
			}
		}

		private void HandlePlaneChanged(object sender, ProjectChangedEventArgs args)
		{
			if (args.Stage == ProjectChangedStage.FinishedDragging || args.Stage == ProjectChangedStage.FromGUI || args.Stage == ProjectChangedStage.FinishedDrawing)
			{
				this.RaiseChanged();
			}
		}

		private void RaiseChanged()
		{
			if (this.Changed != null)
			{
				this.Changed(this, new EventArgs());
			}
		}

		/// <summary>
		/// The finalizer detaches the binding when one exists.
		/// </summary>
		~SoundScene()
		{
			if (this.networkBinding != null)
			{
				this.networkBinding.Detach();
			}
		}

		/// <summary>
		/// Each added sound source is forwarded to SelectionChanged and also marks the project as
		/// changed.
		/// </summary>
		private void HandleSelectionChanged(object sender, TargetState args)
		{
			if (this.SelectionChanged != null)
			{
				this.SelectionChanged(sender, args);
			}
			this.RaiseChanged();
		}

		private void HandleSelectedItemChanged(object sender, ProjectStageChangeArgs args)
		{
			if (this.ObjectChangedEvent != null)
			{
				this.ObjectChangedEvent(sender, args);
			}
		}

		/// <summary>
		/// Reading the four context properties recreates any that a setter has nulled. The new
		/// sample then goes to the host, the sound sources and the first buffer value, and the
		/// buffer is paused.
		/// </summary>
		private void UpdateSpectrumContext()
		{
			SpectrumSample sample = new SpectrumSample(this.OriginContext, this.ContextA, this.ContextB, this.RenderContext);
			this.host.Config = sample;
			this.soundSourcesManager.SetScope(sample);
			this.sourceSettings.Values[0].CopyFrom(sample.Step);
			this.sourceSettings.Pause();
		}

		private void ApplyEarHeight(Anchor anchor, double height)
		{
			this.AudienceZoneManager.ApplyTransform(anchor, height);
		}

		/// <summary>
		/// Resets the statics shared by all instances; any scene still using the level functions
		/// afterwards sees null.
		/// </summary>
		public static void ClearStatics()
		{
			Current = null;
			SourceLevelFunc = null;
			OverallLevelFunc = null;
			BandLevelsFunc = null;
			FrequencyRangeFunc = null;
		}

		/// <summary>
		/// The holder provides the geometry bounds that GetBounds unions into the scene bounds.
		/// </summary>
		public void SetSelectionRect(IGeometryHolder holder)
		{
			this.geometryHolder = holder;
		}

		/// <summary>
		/// Appended to the load and save key prefix to form the key of the group network.
		/// </summary>
		private const string GlobalKey = "Glob";

		/// <summary>
		/// The four managers and the host are assigned only in the constructor. Their events stay
		/// subscribed for the scene's lifetime.
		/// </summary>
		private readonly IProjectController soundSourcesManager;

		private readonly IPageModel audienceZoneManager;

		private readonly ILayerModel sectionPlaneManager;

		private readonly IPageLayer receiverManager;

		private readonly IHost host;

		private readonly string defaultTitle;

		private double temperature;

		private double pressure;

		private double humidity;

		private string author;

		private string company;

		private string notes;

		private string title;

		private PropertyStore defaultSettings;

		/// <summary>
		/// Compressed save taken by SnapshotProject. IsModified compares against it, and Reset sets
		/// it, so it is set after construction.
		/// </summary>
		private CompressedBytes savedSnapshot;

		/// <summary>
		/// The lazy contexts below are null until first read. Setters null them to force a rebuild.
		/// </summary>
		private AirMedium originContext;

		private SampledScale contextA;

		private SampledScale contextB;

		private SpectrumContext renderContext;

		private SpectrumContext.InputSignalType inputSignal;

		private NoiseSpectrum noiseLevelModel;

		/// <summary>
		/// Rebuilt by Reset. UpdateSpectrumContext refreshes only its first value.
		/// </summary>
		private SignalBuffer sourceSettings;

		/// <summary>
		/// Links soundGroupManager to sourceSettings. It is replaced with a detach whenever either
		/// of them is replaced.
		/// </summary>
		private NetworkBinding networkBinding;

		private double[] aWeighting;

		private BitmapRenderWorker renderWorker;

		private BackgroundMappingWorker mappingWorker;

		private double earHeightSitting;

		private double earHeightStanding;

		private double earHeightCustom;

		private IGeometryHolder geometryHolder;

		/// <summary>
		/// Both resolutions start as Metric. Only this one can change, through CalculationAccuracy.
		/// </summary>
		private LogScaleFactory.LogResolution resolution = LogScaleFactory.LogResolution.Metric;

		private readonly LogScaleFactory.LogResolution referenceResolution = LogScaleFactory.LogResolution.Metric;

		/// <summary>
		/// Starts as an empty list, but Reset and LoadSettings can set it to null, which is why
		/// callers check for null.
		/// </summary>
		private IList<ISoundSourceItem> soundSources = new List<ISoundSourceItem>();

		private IList<IShapeModel> audienceAreas = new List<IShapeModel>();
	}
}
