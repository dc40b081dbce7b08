using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    #region Save/Load objects in dictionaries
    /// <summary>
    /// Creates and restores registered model objects by type name and version, so that an instance
    /// reached through several keys is written once and comes back as one shared instance.
    /// </summary>
    public static class ObjectSerializer
    {
		private const string ValueSuffix = "V";
		private const string KeySuffix = "K";

		#region Registration and instance creation management
		/// <summary>
		/// Maps each class name to its registered (version, creator) pairs. A name has at most one
		/// creator per major.minor pair, but it may have several minor versions under one major.
		/// </summary>
		static readonly Dictionary<string, List<Tuple<TypeVersion, EntryProviderFactory>>> registeredTypes = new Dictionary<string, List<Tuple<TypeVersion, EntryProviderFactory>>>();

		/// <summary>
		/// Registering the same creator again for the same version does nothing. A different
		/// creator for an already registered version throws, so a version never becomes ambiguous.
		/// </summary>
		public static void Register(string className, TypeVersion classInstanceVersion, EntryProviderFactory loadableCreator)
		{
			if (loadableCreator == null) { throw new Exception("The instance creator delegate must not be null."); }

			if (registeredTypes.ContainsKey(className) == false)
			{
				var list = new List<Tuple<TypeVersion, EntryProviderFactory>>();
				list.Add(new Tuple<TypeVersion, EntryProviderFactory>(classInstanceVersion, loadableCreator));
				registeredTypes.Add(className, list);
			}
			else
			{
				bool exists = false;
				foreach (var item in registeredTypes[className])
				{
					if (item.Item1.Major == classInstanceVersion.Major)
					{
						if (item.Item1.Minor == classInstanceVersion.Minor)
						{
							if (item.Item2 != loadableCreator) { throw new Exception("A different instance creator has already been registered for type \"" + className + "\", Version " + classInstanceVersion.Major + "." + classInstanceVersion.Minor + "."); }
							exists = true;
						}
					}
				}

				if (exists == false)
				{
					registeredTypes[className].Add(new Tuple<TypeVersion, EntryProviderFactory>(classInstanceVersion, loadableCreator));
				}
			}
		}

		/// <summary>
		/// True only if the first entry with this exact major.minor holds this very creator. A
		/// different creator, or a version with no entry, gives false.
		/// </summary>
		public static bool IsRegistered(string className, TypeVersion version, EntryProviderFactory loadableCreator)
		{
			if (registeredTypes.ContainsKey(className) == false) { return false; }

			foreach (var item in registeredTypes[className])
			{
				if (item.Item1.Major == version.Major)
				if (item.Item1.Minor == version.Minor)
				{
					return item.Item2 == loadableCreator;
				}
			}

			return false;
		}
		#endregion


		#region Operator interface activities

		/// <summary>
		/// An entry can be loaded if the key holds an entry, a reference (runtime type) or a null
		/// marker. Load checks these same three cases.
		/// </summary>
		public static bool CanLoadEntry(ValueStoreBase data, CacheKey key)
		{
			if (data.HasEntry(key) == true) { return true; }
			if (data.HasRuntimeType(key) == true) { return true; }
			return data.HasCustomRuntime(key);
		}

		/// <param name="key">The key of the object to load. (The type will be loaded dynamically!)</param>
		public static IGeometryObject Load(ValueStoreBase data, CacheKey key, CacheStore ReferenceObjects)
		{
			if (CanLoadEntry(data, key) == false)
			{
				throw new Exception("The dictionary to load from does not contain an entry with the key \"" + key + "\".");
			}

			//If the key points to a null instance:
			if (data.HasCustomRuntime(key) == true)
			{
				return null;
			}

			//Otherwise, if the key points to a reference:
			if (ReferenceObjects.Entries.ContainsKey(key))
				return ReferenceObjects.Entries[key];
			else
			{
				// The key holds a reference to another key. Loading resumes at the target key,
				// which may already be in ReferenceObjects.
				if (data.HasRuntimeType(key) == true)
				{
					key = data.ReadCustomRuntime(key);

					return Load(data, key, ReferenceObjects);
				}
			}

			//Otherwise, if this is a regular key, the object is loaded for the first time:
			string className = data.ReadTypeName(key);

			if (registeredTypes.ContainsKey(className) == false)
				throw new Exception("The requested type \"" + className + "\" has not been registered in the LoadSaveObjectManagement.");

			EntryProviderFactory constructor;
			if (data.SupportsVersion)
			{
				int majorVersion = data.ReadVersionMajor(key);
				int minorVersion = data.ReadRuntimeMajor(key);
				TypeVersion version = new TypeVersion(majorVersion, minorVersion);
				List<Tuple<TypeVersion, EntryProviderFactory>> majorVersionMatch = new List<Tuple<TypeVersion, EntryProviderFactory>>();
				foreach (var item in registeredTypes[className])
				{
					if (item.Item1.Major == version.Major) { majorVersionMatch.Add(item); }
				}

				if (majorVersionMatch.Count == 0)
				{
					throw new Exception("The requested type \"" + className + "\" has been registered in the LoadSaveObjectManagement, but does not match the requested major version " + version.Major + ".");
				}

				Tuple<TypeVersion, EntryProviderFactory> exactMatch = null;
				Tuple<TypeVersion, EntryProviderFactory> laterMatch = null;
				// Starting at int.MinValue with >= means the first candidate is always taken, so
				// laterMatch is never null once majorVersionMatch is not empty.
				int largestLaterMinorVersion = int.MinValue;
				foreach (var item in majorVersionMatch)
				{
					if (item.Item1.Minor == version.Minor) { exactMatch = item; }

					if (item.Item1.Minor >= largestLaterMinorVersion)
					{
						largestLaterMinorVersion = item.Item1.Minor;
						laterMatch = item;
					}
				}

				// An exact minor match wins. Otherwise the highest registered minor under the same
				// major is used, whether it is above or below the stored minor. For example,
				// stored 2.5 with registered 2.1 and 2.3 uses 2.3.
				if (exactMatch != null) { constructor = exactMatch.Item2; }
				else { constructor = laterMatch.Item2; }
			}
			else { constructor = registeredTypes[className].First().Item2; }

			CacheItem ret = constructor();
			// The instance goes into the cache before Load. If the object graph leads back to
			// this key, the lookup finds the partly loaded instance instead of recursing without
			// end.
			ReferenceObjects.Entries.Add(key, ret); //The model object is added and its fetched storage data passed on.
			ret.Load(data, key, ReferenceObjects);
			return ret;
		}

		public static void Save(IPersistable instance, ValueStoreBase data, CacheKey key, KeyRegistry ObjectSaveLoadContext)
		{
			//If the object to save is not assigned:
			if (instance == null)
			{
				data.WriteNull(key);
				return; //Nothing else to do for a not assigned object.
			}

			//If the object to save is already contained in the context:
			if (ObjectSaveLoadContext.HasKey(instance.Metadata))
			{
				//If the keys differ, just save a reference.
				if (key != ObjectSaveLoadContext.GetId(instance.Metadata))
				{
					data.WriteCustomRuntime(key, ObjectSaveLoadContext.GetId(instance.Metadata).GetText());
				}

				return; //Nothing else to do for a reference.
			}

			//Otherwise, do a regular save.
			if (ObjectSaveLoadContext.HasId(key))
			{
				throw new Exception("Another object has already been saved under the key \"" + key.GetText() + "\".");
			}
			// The mapping is added before Save, so a cycle back to this instance is written as
			// a reference and does not recurse.
			ObjectSaveLoadContext.AddKeyMapping(new KeyValuePair<UniqueId, CacheKey>(instance.Metadata, key));
			data.WriteRuntimeType(key, ((SerializableBase)instance).TypeName);

			if (data.SupportsVersion)
			{
				data.WriteRuntimeMajor(key, instance.Version.Major);
				data.WriteRuntimeMinor(key, instance.Version.Minor);
			}

			instance.Save(data, key, ObjectSaveLoadContext);
		}

		/// <summary>
		/// Collections live under the marker-one form of the key. Unlike CanLoadEntry, this does
		/// not check HasEntry.
		/// </summary>
		public static bool HasLoadableKey(ValueStoreBase data, CacheKey key)
		{
			CacheKey baseKey = key.WithMarkerOne();
			if (data.IsNull(baseKey) == true) { return true; }
			return data.HasRuntimeType(baseKey);
		}

		public static void LoadCollection<T>(ICollection<T> collection, ValueStoreBase data, CacheKey key, CacheStore ReferenceObjects) where T : IGeometryObject
		{
			if (HasLoadableKey(data, key) == false)
			{
				throw new Exception("The dictionary to load from does not contain an entry with the key \"" + key.GetText() + "\".");
			}

			CacheKey baseKey = key.WithMarkerOne();

			//If the key points to a reference:
			if (data.HasRuntimeType(baseKey) == true)
			{
				CacheKey referencedKey = data.ReadCustomRuntime(baseKey);
				LoadCollection<T>(collection, data, referencedKey, ReferenceObjects);
				return;
			}

			// Reference and error cases return before Clear, so the caller's collection is emptied
			// only when items are really read from this key.
			collection.Clear();

			int i = 0;
			CacheKey itemKey = new CacheKey(baseKey);
			itemKey.AddIndex(i);
			// The stored count is not used here. Items are read from index 0 until the first gap,
			// so a missing index ends the collection early.
			while (data.HasEntry(itemKey) || data.HasRuntimeType(itemKey) || data.HasCustomRuntime(itemKey))
			{
				collection.Add((T)Load(data, itemKey, ReferenceObjects));
				i++;
				itemKey = new CacheKey(baseKey);
				itemKey.AddIndex(i);
			}
		}

		public static void SaveCollection<T>(ICollection<T> collection, ValueStoreBase data, CacheKey key, KeyRegistry ObjectSaveLoadContext) where T : IPersistable
		{
			if (collection == null) { throw new Exception("A collection to be saved must not be null."); }

			CacheKey baseKey = key.WithMarkerOne();

			//If the collection is already contained in the context, just save a reference.
			if (ObjectSaveLoadContext.HasObject(collection))
			{
				if (baseKey != ObjectSaveLoadContext.GetObjectId(collection))
				{
					data.WriteCustomRuntime(baseKey, ObjectSaveLoadContext.GetObjectId(collection).GetText());
				}
				return;
			}

			if (ObjectSaveLoadContext.HasObjectId(baseKey))
			{
				throw new Exception("Another object has already been saved under the key \"" + key.GetText() + "\".");
			}
			ObjectSaveLoadContext.AddObjectMapping(new KeyValuePair<object, CacheKey>(collection, baseKey));
			data.WritePrimitive(baseKey, collection.Count);

			int i = 0;
			foreach (T item in collection)
			{
				CacheKey itemKey = new CacheKey(baseKey);
				itemKey.AddIndex(i);
				Save(item, data, itemKey, ObjectSaveLoadContext);
				i++;
			}
		}

		/// <summary>
		/// The null marker is checked on the plain key. The other checks use the marker-two key,
		/// which matches where SaveDictionary writes null and data.
		/// </summary>
		public static bool HasLoadableDictionaryKey(ValueStoreBase data, CacheKey key)
		{
			CacheKey baseKey = key.WithMarkerTwo();
			if (data.IsNull(baseKey) == true) { return true; }
			if (data.HasRuntimeType(baseKey) == true) { return true; }
			return data.HasCustomRuntime(key);
		}

		public static Dictionary<string, T> LoadDictionary<T>(ValueStoreBase data, CacheKey key, CacheStore ReferenceObjects) where T : IGeometryObject
		{
			if (HasLoadableDictionaryKey(data, key) == false)
			{
				throw new Exception("The dictionary to load from does not contain an entry with the key \"" + key.GetText() + "\".");
			}

			//If the key points to a null instance:
			if (data.HasCustomRuntime(key) == true)
			{
				return null;
			}

			CacheKey baseKey = key.WithMarkerTwo();

			//If the dictionary has already been loaded or the key points to a reference:
			if (ReferenceObjects.ObjectValues.ContainsKey(baseKey))
				return (Dictionary<string, T>)ReferenceObjects.ObjectValues[baseKey];
			if (data.HasRuntimeType(baseKey) == true)
			{
				baseKey = data.ReadCustomRuntime(baseKey);
				if (ReferenceObjects.ObjectValues.ContainsKey(baseKey))
					return (Dictionary<string, T>)ReferenceObjects.ObjectValues[baseKey];
			}

			Dictionary<string, T> ret = new Dictionary<string, T>();
			// Cached before the values are loaded, so values that refer back to this dictionary
			// get the same instance.
			ReferenceObjects.ObjectValues.Add(baseKey, ret);

			// If the count is missing, 0 is used and an empty dictionary is returned.
			int count; data.ReadPrimitive(baseKey, out count, 0);
			for (int i = 0; i < count; i++)
			{
				CacheKey entryKey = baseKey.WithCount(i);
				CacheKey nameKey = entryKey + KeySuffix;
				CacheKey valueKey = entryKey + ValueSuffix;
				// Entries with no stored value are skipped; a null value is kept. A duplicate name
				// makes Add throw.
				if (!data.HasEntry(valueKey) && !data.HasRuntimeType(valueKey) && !data.HasCustomRuntime(valueKey)) { continue; }

				string name; data.ReadPrimitive(nameKey, out name, "");
				ret.Add(name, (T)Load(data, valueKey, ReferenceObjects));
			}

			return ret;
		}

		public static void SaveDictionary<T>(Dictionary<string, T> dictionary, ValueStoreBase data, CacheKey key, KeyRegistry ObjectSaveLoadContext) where T : IPersistable
		{
			//If the dictionary to save is not assigned:
			if (dictionary == null)
			{
				data.WriteNull(key);
				return;
			}

			CacheKey baseKey = key.WithMarkerTwo();

			//If the dictionary is already contained in the context, just save a reference.
			if (ObjectSaveLoadContext.HasObject(dictionary))
			{
				if (baseKey != ObjectSaveLoadContext.GetObjectId(dictionary))
				{
					data.WriteCustomRuntime(baseKey, ObjectSaveLoadContext.GetObjectId(dictionary).GetText());
				}
				return;
			}

			if (ObjectSaveLoadContext.HasObjectId(baseKey))
			{
				throw new Exception("Another object has already been saved under the key \"" + key.GetText() + "\".");
			}
			ObjectSaveLoadContext.AddObjectMapping(new KeyValuePair<object, CacheKey>(dictionary, baseKey));
			// Entries are numbered in enumeration order. Each one stores its name and value under
			// the entry key plus the K and V suffixes.
			data.WritePrimitive(baseKey, dictionary.Count);

			int i = 0;
			foreach (KeyValuePair<string, T> pair in dictionary)
			{
				CacheKey entryKey = baseKey.WithCount(i);
				CacheKey nameKey = entryKey + KeySuffix;
				CacheKey valueKey = entryKey + ValueSuffix;
				data.WritePrimitive(nameKey, pair.Key);
				Save(pair.Value, data, valueKey, ObjectSaveLoadContext);
				i++;
			}
		}
		#endregion
	}
    #endregion

    /// <summary>
    /// Compared only through Major and Minor. A default instance is 0.0.
    /// </summary>
    public struct TypeVersion
    {
        private readonly int major;
        private readonly int minor;

        public TypeVersion(int major, int minor)
        {
            this.major = major;
            this.minor = minor;
        }

        public int Major
        {
            get { return major; }
        }

        public int Minor
        {
            get { return minor; }
        }
    }

}
