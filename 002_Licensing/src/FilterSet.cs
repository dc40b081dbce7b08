/*
 * Holds a named set of transfer-function criteria together with a connection snapshot and
 * optimizer settings, and persists them through the s4lo key-value store. A flag word records
 * whether the set is marked deprecated or modified, and DisplayName shows that as a suffix on the
 * name. RegisterFactory registers a parameterless factory under the serialized type name and
 * format version. Load fills every field from the keys that Save writes under the same instance
 * key.
 */
using BRASATRA.Focus.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
	internal class FilterSet : s4lo.IPersistable, s4lo.IColorDescribable, s4lo.IColorPersistable, s4lo.IColorWriter
	{
		/// <summary>
		/// Used as bits, so a stored value of 3 means both deprecated and modified.
		/// </summary>
		[Flags]
		private enum ChangedFlags : int
		{
			None = 0,
			Deprecated = 1,
			Modified = 2
		}

		private const string TypeName = "S4.Focus.Model.FilterSet";

		private const string FiltersKey = "F";

		private const string NameKey = "N";

		private const string SnapshotKey = "R";

		private const string FlagsKey = "Fl";

		private const string SettingsKey = "OS";

		private static readonly s4lo.FormatVersion version = new s4lo.FormatVersion(1, 0);

		private readonly EventRunner.ObjectId id = new EventRunner.ObjectId();

		private List<s4si.TransferFunction> items;

		private string name;

		private ConnectionSnapshot snapshot;

		private ChangedFlags flags;

		private OptimizerSettings settings;

		public string DisplayName
		{
			get
			{
				// Only the four combinations of the two defined bits are handled; a loaded flag
				// value such as 4 makes this getter throw.
				switch (flags)
				{
				case ChangedFlags.None:
					return name;
				case ChangedFlags.Deprecated:
					return $"{name}({BRASATRA.Focus.Strings.Deprecated})";
				case ChangedFlags.Modified:
					return $"{name}({BRASATRA.Focus.Strings.Modified})";
				case ChangedFlags.Deprecated | ChangedFlags.Modified:
					return $"{name}({BRASATRA.Focus.Strings.Modified}/{BRASATRA.Focus.Strings.Deprecated})";
				default:
					throw new Exception("Unknown state: " + flags.ToString());
				}
			}
		}

		public OptimizerSettings Settings => settings;

		public ConnectionSnapshot Snapshot
		{
			get
			{
				return snapshot;
			}
			set
			{
				snapshot = value;
				// Any assignment, even of the same snapshot, marks the set modified; nothing here
				// clears the flag again.
				flags |= ChangedFlags.Modified;
			}
		}

		public List<s4si.TransferFunction> Criteria => items;

		public ulong Key => id.Value;

		public EventRunner.ObjectId Id => id;

		public string SerializationName => "S4.Focus.Model.FilterSet";

		public s4lo.FormatVersion Descriptor => version;

		/// <summary>
		/// Used only by CreateInstance; all fields stay null until Load fills them.
		/// </summary>
		private FilterSet()
		{
		}

		public FilterSet(string filterName, List<s4si.TransferFunction> filterItems, ConnectionSnapshot connectionSnapshot, OptimizerSettings optimizerSettings)
		{
			settings = optimizerSettings;
			name = filterName;
			flags = ChangedFlags.None;
			items = filterItems;
			snapshot = connectionSnapshot;
		}

		/// <summary>
		/// Deep copy: criteria, snapshot and settings are new objects built from the other set's,
		/// so edits to the copy do not reach the original, while the flags carry over unchanged.
		/// </summary>
		public FilterSet(FilterSet other)
		{
			items = new List<s4si.TransferFunction>();
			items.AddRange(other.items.Select((s4si.TransferFunction item) => new s4si.TransferFunction((s4si.TransferFunction)item)));
			name = other.name;
			snapshot = new ConnectionSnapshot(other.snapshot);
			flags = other.flags;
			settings = new OptimizerSettings(other.settings);
		}

		public void Load(s4lo.IDataStore reader, s4lo.KeyPath key, s4lo.LoadState context)
		{
			items = new List<s4si.TransferFunction>();
			// Keys are the instance key plus short suffixes. They must match Save and stored
			// data, so renaming them breaks loading.
			s4lo.ColorServices.Read(items, reader, key + "F", context);
			snapshot = (ConnectionSnapshot)s4lo.ColorServices.Read(reader, key + "R", context);
			settings = (OptimizerSettings)s4lo.ColorServices.Read(reader, key + "OS", context);
			// A missing name or flag key falls back to an empty name and no flags.
			reader.Read(key + "N", out name, "");
			reader.Read(key + "Fl", out int value, 0);
			flags = (ChangedFlags)value;
		}

		public void Save(s4lo.IDataStore store, s4lo.KeyPath key, s4lo.SaveState writer)
		{
			// The write order differs from Load, which does not matter because every value is
			// found by its key rather than by position.
			store.Write(key + "N", name);
			store.Write(key + "Fl", (int)flags);
			s4lo.ColorServices.Write(snapshot, store, key + "R", writer);
			s4lo.ColorServices.Write(items, store, key + "F", writer);
			s4lo.ColorServices.Write(settings, store, key + "OS", writer);
		}

		internal static void RegisterFactory()
		{
			s4lo.ColorServices.Register("S4.Focus.Model.FilterSet", version, CreateInstance);
		}

		private static s4lo.IPersistable CreateInstance()
		{
			return new FilterSet();
		}
	}
}
