/*
 * Chains several resolvers: Create asks each one in list order and returns the first non-null
 * projection, or null when none of them recognises the tag.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Licensing
{
	internal class MetaProjectionFactory : IPartResolver
	{
		private List<IPartResolver> factories;

		public MetaProjectionFactory(IEnumerable<IPartResolver> resolvers)
		{
			// Validation runs before storing, so a null list or any null entry throws and no
			// factory is built.
			Validate(resolvers);
			Store (resolvers);
		}

		public IScope2 Create(object tag)
		{
			foreach (var loop in factories) {
				var n = loop.Create (tag);
				if(n != null) {
					return n;
				}
			}
			return null;
		}

		private static void Validate(IEnumerable<IPartResolver> resolvers)
		{
			if (null == resolvers) {
				throw new ArgumentNullException ("Tried to create meta-projection-factory with null argument.");
			}

			if (resolvers.Contains (null)) {
				throw new ArgumentException ("Tried to create meta-projection-factory with null factory.");
			}
		}

		private void Store(IEnumerable<IPartResolver> resolvers)
		{
			// Copying into a new List fixes the set and order of resolvers at construction time.
			factories = new List<IPartResolver> (resolvers);
		}
	}
}
