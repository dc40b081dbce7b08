/*
 * A data mapper that discards every Store call and throws InvalidOperationException on any Load.
 */
using System.Collections.Generic;

namespace Licensing
{
	internal class NullValueStore : IDataMapper
	{
		public void Store(ISourceGroup group, IList<double> data)
		{
		}


		public IList<double> Load(ISourceGroup group)
		{
			throw new System.InvalidOperationException("This is a dummy object and should not be called.");
		}
	}
}
