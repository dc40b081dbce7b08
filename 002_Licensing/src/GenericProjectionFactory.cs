/*
 * Resolves a tag to a projection by finding the first item in the observed collection whose Tag
 * matches it and passing that item to the typed lookup.
 */
using System;
using System.Linq;

namespace Licensing
{
	internal class GenericProjectionFactory<TItem>
		: IPartResolver where TItem:ITaggable
	{
		private IObservableSeries<TItem> items;
		private IPartLookup<TItem> factory;

		// Constructor
		public GenericProjectionFactory(IObservableSeries<TItem> collection, IPartLookup<TItem> concreteFactory)
		{
			if(null == collection) {
				throw new ArgumentNullException("Cannot create generic projection factory "
					+"without object collection.");
			}
			if(null == concreteFactory) {
				throw new ArgumentNullException("Cannot create generic projection factory "
					+"without concrete factory.");
			}
			items 	= collection;
			factory = concreteFactory;
		}

		// Methids
		public IScope2 Create(object tag)
		{
			// Matching uses == over the current Items; with no match, null is returned so a
			// composite resolver can try its next resolver.
			var value = items	.Items.FirstOrDefault(item => item.Tag == tag);
			if(value != null) {
				return factory.CreateProjection(value);
			}
			return null;
		}
	}
}
