/*
 * Fills a toolbar view with the items of every object source, in enumeration order, after setting
 * its group starts. Get returns the tool strip, and either argument being null throws
 * ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591

namespace Licensing
{
	internal class ToolbarItemsBinding : IObjectGetter
	{
		private s4fgi.IToolbarView                  toolbar;
		private IEnumerable<IObjectSource>  sources;
		/// <summary>
		/// Passed to SetGroupStarts before any items are added.
		/// </summary>
		private readonly List<int>          itemIndices =  new List<int> { 3, 4
		};

		public ToolbarItemsBinding(s4fgi.IToolbarView toolbarView, IEnumerable<IObjectSource> objectSources)
		{
			if(toolbarView == null)
			{
				throw new ArgumentNullException();
			}

			if(objectSources == null)
			{
				throw new ArgumentNullException();
			}

			toolbar = toolbarView;
			sources = objectSources;
			toolbar.SetGroupStarts(itemIndices);
			// The items of all sources are flattened into one sequence, keeping the order of the
			// sources.
			toolbar.AddItems(objectSources.SelectMany(source => source.GetItems()));
		}

		public object Get()
		{
			return toolbar.GetToolStrip();
		}
	}
}
