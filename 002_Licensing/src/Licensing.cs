/*
 * Adapts a vendor splayable loudspeaker system and its splay boxes to the search interfaces
 * ISearchContext and ICandidate, and wraps a source array plus a resolved editor behind one
 * session object. SystemAdapter hands out a fresh BoxAdapter for each first box, and each
 * BoxAdapter reaches the next box through Parent. Both adapters read the vendor objects live and
 * convert vectors through VectorConversions on every access. SoundSourceProxy forwards array
 * settings to SourceArray and layout and frame data to the editor. It re-raises their events as
 * its own from the constructor until Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using Geometry;
using s4soas;
namespace Licensing
{
	/// <summary>
	/// Wraps a vendor splayable system as an ISearchContext, converting vectors through
	/// VectorConversions and forwarding rotation and refresh calls.
	/// </summary>
	internal class SystemAdapter : s4soas.ISearchContext
	{
		/// <summary>
		/// The single wrapped system; every member below reads from or forwards to it, and nothing
		/// is cached in the adapter.
		/// </summary>
		private readonly BRASATRA.SoundSources.DllInterfaceTypes.ISplayableSystem splayableSystem;

		public IList<s4soas.ICandidate> Candidates
		{
			get
			{
				// A new list of new adapters is built on each read, so adding to or removing from
				// the returned list does not change the system, and two reads give distinct
				// adapter objects.
				List<s4soas.ICandidate> list = new List<s4soas.ICandidate>();
				foreach (BRASATRA.SoundSources.DllInterfaceTypes.ISplayBox item in splayableSystem.FirstBoxes)
				{
					list.Add(new BoxAdapter(item));
				}
				return list;
			}
		}

		public PositionOrientation2 Model
		{
			get
			{
				// Model is rebuilt from the system's current Orientation and Position on every
				// read, so it reflects the latest Rotate or RefreshSystem call.
				s4ge.Rotation pr = VectorConversions.ToRotation(splayableSystem.Orientation);
				s4ge.Translation ps = new s4ge.Translation(VectorConversions.ToGeometryVector(splayableSystem.Position));
				return new PositionOrientation2(pr, ps);
			}
		}

		/// <summary>
		/// Bounds reports the system's allowed rotation axis, converted to a geometry vector.
		/// </summary>
		public s4ge.Vector3 Bounds => VectorConversions.ToGeometryVector(splayableSystem.AllowedRotationAxis);

		public s4soas.SearchPhase Status
		{
			get
			{
				BRASATRA.SoundSources.DllInterfaceTypes.TiltAngleHandling tiltHandling = splayableSystem.TiltHandling;
				// Each of the four vendor tilt modes maps to the search phase of the same name;
				// any other value throws rather than picking a default.
				switch (tiltHandling)
				{
					case BRASATRA.SoundSources.DllInterfaceTypes.TiltAngleHandling.Fixed:
						return s4soas.SearchPhase.Fixed;
					case BRASATRA.SoundSources.DllInterfaceTypes.TiltAngleHandling.Mechanical:
						return s4soas.SearchPhase.Mechanical;
					case BRASATRA.SoundSources.DllInterfaceTypes.TiltAngleHandling.GroundShared:
						return s4soas.SearchPhase.GroundShared;
					case BRASATRA.SoundSources.DllInterfaceTypes.TiltAngleHandling.ControlCableLength:
						return s4soas.SearchPhase.ControlCableLength;
					default:
						throw new Exception("Unsupported tilt handling: " + splayableSystem.TiltHandling.ToString());
				}
			}
		}

		internal SystemAdapter(BRASATRA.SoundSources.DllInterfaceTypes.ISplayableSystem system)
		{
			splayableSystem = system;
		}

		public void ApplyStep(double angle)
		{
			// The angle is passed through unchanged; the new pose shows up on the next read of
			// Model.
			splayableSystem.Rotate(angle);
		}

		public void Reset()
		{
			// Reset has the vendor system recompute itself; it does not restore an earlier
			// rotation held here.
			splayableSystem.RefreshSystem();
		}
	}
	/// <summary>
	/// Wraps one vendor splay box as an ICandidate; every property reads the underlying box at call
	/// time, so no state is cached here.
	/// </summary>
	internal class BoxAdapter : s4soas.ICandidate
	{
		private readonly BRASATRA.SoundSources.DllInterfaceTypes.ISplayBox box;

		public bool IsActive => box.HasSource;

		/// <summary>
		/// LowerBound returns the box's acoustic axis and UpperBound its acoustic center, both
		/// converted through VectorConversions.
		/// </summary>
		public s4ge.Vector3 LowerBound => VectorConversions.ToGeometryVector(box.AcousticAxis);

		public s4ge.Vector3 UpperBound => VectorConversions.ToGeometryVector(box.AcousticCenter);

		public s4ge.PositionSystem Weight => new s4ge.PositionSystem(new s4ge.Translation(VectorConversions.ToGeometryVector(box.Position)));

		public s4ge.Orientation Cost => VectorConversions.ToOrientation(box.Orientation);

		public s4ge.Vector3 Offset => VectorConversions.ToGeometryVector(box.RotationAxis);

		/// <summary>
		/// Returned as the box exposes it, without conversion.
		/// </summary>
		public IList<double> Coefficients => box.AllowedRotationAngles;

		/// <summary>
		/// Reads and writes go straight to the box's RotationIndex, so setting Index changes the
		/// vendor box itself.
		/// </summary>
		public int Index
		{
			get
			{
				return box.RotationIndex;
			}
			set
			{
				box.RotationIndex = value;
			}
		}

		public s4soas.ICandidate Parent
		{
			get
			{
				// Follows the box's Next link and wraps it in a fresh adapter; the last box in the
				// chain yields null, which ends a walk that starts from a first box.
				if (box.Next != null)
				{
					return new BoxAdapter(box.Next);
				}
				return null;
			}
		}

		public string Label => box.Label;

		internal BoxAdapter(BRASATRA.SoundSources.DllInterfaceTypes.ISplayBox splayBox)
		{
			box = splayBox;
		}
	}
	internal class SoundSourceProxy : IProjectSession, IDocumentModel, EditorBase, IPanelModel, ITaggable, IKeyHolder, IDisposable, IStringStore
	{
		private readonly EditorBase editor;

		private readonly SourceArray sourceArray;

		private readonly string ownerId;

		private readonly string displayName;

		private readonly SystemItemBase systemItem;

		public SystemItemBase SystemItem => systemItem;

		/// <summary>
		/// The number of stacked rows of boxes.
		/// </summary>
		public int StackCount
		{
			get
			{
				// Read and written directly on the source array, with no range check here.
				return sourceArray.Stack;
			}
			set
			{
				sourceArray.Stack = value;
			}
		}

		public string Title => sourceArray.Name;

		public string OwnerId => ownerId;

		public string DisplayName => displayName;

		public PositionOrientation2 Layout => editor.Layout;

		/// <summary>
		/// Always reports the mechanical phase, whatever the source array holds.
		/// </summary>
		public s4soas.SearchPhase Theme => s4soas.SearchPhase.Mechanical;

		public IEnumerable<IFrameSource> Frames => editor.Frames;

		public IEnumerable<IFrameEntry> Entries => editor.Entries;

		public IEnumerable<IPlacement> Groups => editor.Groups;

		public s4co.Point3D Left => editor.Left;

		public s4co.Point3D Right => editor.Right;

		public List<s4co.Point3D> Positions => sourceArray.Positions;

		/// <summary>
		/// Angles exposes the array's per-box delays and Angle its global delay.
		/// </summary>
		public List<double> Angles => sourceArray.Delays;

		public double Angle => sourceArray.GlobalDelay;

		public string Name
		{
			get
			{
				return editor.Name;
			}
			set
			{
				editor.Name = value;
			}
		}

		public IFrameSource Focus => editor.Focus;

		public s4co.Point3D Value2
		{
			set
			{
				sourceArray.Position = value;
			}
			get
			{
				return sourceArray.Position;
			}
		}

		/// <summary>
		/// Weight, Rank, Gain, Enabled, Offset and Value each map one-to-one onto a source array
		/// setting: horizontal angle, box count, opening angle, centering, spacing and input
		/// configuration.
		/// </summary>
		public double Weight
		{
			set
			{
				sourceArray.HorAngle = value;
			}
			get
			{
				return sourceArray.HorAngle;
			}
		}

		public int Rank
		{
			set
			{
				sourceArray.BoxCount = value;
			}
			get
			{
				return sourceArray.BoxCount;
			}
		}

		public double Gain
		{
			get
			{
				return sourceArray.OpeningAngle;
			}
			set
			{
				sourceArray.OpeningAngle = value;
			}
		}

		public bool Enabled
		{
			set
			{
				sourceArray.Centered = value;
			}
			get
			{
				return sourceArray.Centered;
			}
		}

		public double Offset
		{
			get
			{
				return sourceArray.Spacing;
			}
			set
			{
				sourceArray.Spacing = value;
			}
		}

		/// <summary>
		/// Tag exposes the array's sound source object as a plain object.
		/// </summary>
		public object Tag => sourceArray.SoundSource;

		public string Value
		{
			get
			{
				return sourceArray.InputConfiguration;
			}
			set
			{
				sourceArray.InputConfiguration = value;
			}
		}

		public s4co.ObjectId Key => editor.Key;

		/// <summary>
		/// These events are raised only from the private handlers at the end of the class, which
		/// relay the editor's and source array's events.
		/// </summary>
		public event Action<string> StatusChanged;

		public event Action<IEnumerable<IFrameSource>> FramesAdded;

		public event Action<IEnumerable<IFrameSource>> FramesRemoved;

		public event Action<IEnumerable<IFrameEntry>> EntriesAdded;

		public event Action<IEnumerable<IFrameEntry>> EntriesRemoved;

		public event Action<IEnumerable<IPlacement>> GroupsAdded;

		public event Action<IEnumerable<IPlacement>> GroupsRemoved;

		public event Action<string> NameChanged;

		public SoundSourceProxy(IDocumentView view, IResolver3 resolver, IIndexedStoreFactory storeFactory)
		{
			// The source array and editor come from the same view, and both must exist before the
			// handlers are attached below.
			sourceArray = new SourceArray(view, storeFactory);
			editor = resolver.Resolve(view);
			// view.Owner is dereferenced here, so a view without an owner fails construction.
			ownerId = view.Owner.DisplayName;
			displayName = view.SourceName;
			editor.EntriesAdded += OnEntriesAdded;
			editor.EntriesRemoved += OnEntriesRemoved;
			editor.FramesAdded += OnFramesAdded;
			editor.FramesRemoved += OnFramesRemoved;
			editor.NameChanged += OnNameChanged;
			editor.GroupsAdded += OnGroupsAdded;
			editor.GroupsRemoved += OnGroupsRemoved;
			sourceArray.Changed += OnSourceArrayChanged;
		}

		public void Rebuild()
		{
			editor.Rebuild();
		}

		public void Dispose()
		{
			// Unsubscribes exactly the handlers attached in the constructor, so no events reach
			// this proxy afterward. The editor is disposed only after its handlers are removed.
			sourceArray.Detach();
			editor.EntriesAdded -= OnEntriesAdded;
			editor.EntriesRemoved -= OnEntriesRemoved;
			editor.FramesAdded -= OnFramesAdded;
			editor.FramesRemoved -= OnFramesRemoved;
			editor.NameChanged -= OnNameChanged;
			editor.GroupsAdded -= OnGroupsAdded;
			editor.GroupsRemoved -= OnGroupsRemoved;
			sourceArray.Changed -= OnSourceArrayChanged;
			editor.Dispose();
		}

		public void Load(esbb.IValueStore store, string prefix)
		{
			// Load and Save pass the store and prefix straight to the source array, so a setting
			// written under one prefix is read back only with the same prefix.
			sourceArray.LoadSettings(store, prefix);
		}

		public void Save(esbb.IValueStore store, string prefix)
		{
			sourceArray.WriteSettings(store, prefix);
		}

		public void SetString(int index, string value)
		{
			// SetString and GetString treat the index as a filter slot on the source array.
			sourceArray.SetFilter(index, value);
		}

		public string GetString(int index)
		{
			return sourceArray.GetFilter(index);
		}

		private void OnSourceArrayChanged(string value)
		{
			// Each handler passes its argument through unchanged to the matching public event via
			// EventRaiser.
			s4co.EventRaiser.Raise(this.StatusChanged, value);
		}

		private void OnGroupsRemoved(IEnumerable<IPlacement> groups)
		{
			// Group removals from the editor reach this proxy's subscribers with the same
			// collection.
			s4co.EventRaiser.Raise(this.GroupsRemoved, groups);
		}

		private void OnGroupsAdded(IEnumerable<IPlacement> groups)
		{
			s4co.EventRaiser.Raise(this.GroupsAdded, groups);
		}

		private void OnNameChanged(string name)
		{
			// Editor renames surface here as NameChanged with the new name.
			s4co.EventRaiser.Raise(this.NameChanged, name);
		}

		private void OnFramesRemoved(IEnumerable<IFrameSource> frames)
		{
			s4co.EventRaiser.Raise(this.FramesRemoved, frames);
		}

		private void OnFramesAdded(IEnumerable<IFrameSource> frames)
		{
			// Added frames are relayed with the editor's own collection, not a copy made here.
			s4co.EventRaiser.Raise(this.FramesAdded, frames);
		}

		private void OnEntriesAdded(IEnumerable<IFrameEntry> entries)
		{
			s4co.EventRaiser.Raise(this.EntriesAdded, entries);
		}

		private void OnEntriesRemoved(IEnumerable<IFrameEntry> entries)
		{
			// Removed entries from the editor are relayed as EntriesRemoved with the same
			// collection.
			s4co.EventRaiser.Raise(this.EntriesRemoved, entries);
		}
	}
}
