/*
 * A resource manager that loads resource sets from MainAssembly's manifest streams, scoped to the
 * given type. Each set is cached per culture in the inherited ResourceSets table, and the base
 * lookup is used when no stream exists.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Geometry
{
	/// <summary>
	/// The normal resource provider. This one enforces the usage of 'MainAssembly' for resources.
	/// </summary>
	public class LocalizedResourceManager : ComponentResourceManager
	{
		private readonly Type resourceType;
		private CultureInfo neutralCulture;

		public LocalizedResourceManager(Type type)
			: base(type) => resourceType = type;

		protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
		{
			var cached = (ResourceSet) ResourceSets[culture];
			if (cached != null) return cached;

			// The neutral language is read once and then reused. A request for it is mapped to the
			// invariant culture, so the file name carries no culture suffix.
			if (this.neutralCulture == null) this.neutralCulture = GetNeutralResourcesLanguage(MainAssembly);
			if (this.neutralCulture.Equals(culture)) culture = CultureInfo.InvariantCulture;

			var fileName = GetResourceFileName(culture);
			Stream stream = MainAssembly.GetManifestResourceStream(resourceType, fileName);
			if (stream != null)
			{
				var resourceSet = new ResourceSet(stream);
				AddResourceSet(ResourceSets, culture, ref resourceSet);
				return resourceSet;
			}

			return base.InternalGetResourceSet(culture, createIfNotExists, tryParents);
		}

		private static void AddResourceSet(Hashtable resourceSets, CultureInfo culture, ref ResourceSet resourceSet)
		{
			// Locked so that concurrent loaders settle on one set per culture. If a different set
			// was stored first, the new one is disposed and the caller's ref is switched to the
			// stored set.
			lock (resourceSets)
			{
				var existing = (ResourceSet) resourceSets[culture];
				if (existing == null)
				{
					resourceSets.Add(culture, resourceSet);
					return;
				}

				if (existing.Equals(resourceSet)) return;

				resourceSet.Dispose();
				resourceSet = existing;
			}
		}
	}
}
