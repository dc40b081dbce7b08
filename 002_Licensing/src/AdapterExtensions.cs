using System;
using System.Linq;

namespace Licensing
{
	/// <summary>
	///     Extension methods for composition objects.
	/// </summary>
	internal static class AdapterExtensions
	{
		/// <summary>
		///     Converts to a change tracker.
		/// </summary>
		/// <value>
		///     A change tracker.
		/// </value>
		public static ItemChangeTracker<IGroupNode2> ToAdapter(this IObservableSeries<IGroupNode2> composition)
		{
			// Each adapter kind subscribes to the events that mean its model changed; the remove
			// action must undo exactly what the add action did.
			return new ItemChangeTracker<IGroupNode2>(composition, (item, handler) =>
				{
					item.Body.Changed += handler;
					item.Started += handler;
				}, (item, handler) =>
				{
					item.Body.Changed -= handler;
					item.Started -= handler;
				});
		}

		public static ItemChangeTracker<IExecutableNode> ToAdapter(this IObservableSeries<IExecutableNode> composition)
		{
			return new ItemChangeTracker<IExecutableNode>(
				composition,
				(item, handler) => { item.Body.Changed += handler; },
				(item, handler) => { item.Body.Changed -= handler; });
		}

		public static ItemChangeTracker<IPresetSource> ToAdapter(this IObservableSeries<IPresetSource> composition)
		{
			return new ItemChangeTracker<IPresetSource>(composition, (item, handler) =>
			{
				item.Saved += handler;
				item.Closed += handler;
			}, (item, handler) =>
			{
				item.Saved -= handler;
				item.Closed -= handler;
			});
		}

		public static ItemChangeTracker<IPanelModel> ToAdapter(this IObservableSeries<IPanelModel> composition)
		{
			return new ItemChangeTracker<IPanelModel>(
				composition,
				(item, handler) => { item.Layout.Changed += handler; },
				(item, handler) => { item.Layout.Changed -= handler; });
		}

		/// <summary>
		///     Finds the adapter whose tag is the given value.
		/// </summary>
		/// <value>
		///     The adapter, or the default value if there is none.
		/// </value>
		public static TAdapter FindAdapter<TAdapter>(this IObservableSeries<TAdapter> composition, object value) where TAdapter : ITaggable
		{
			// Tags are compared by reference. SingleOrDefault throws if two adapters share the
			// tag.
			return composition.Items.SingleOrDefault(item => item.Tag == value);
		}

		/// <summary>
		///     Gets the adapter for the given model.
		/// </summary>
		/// <value>
		///     The adapter.
		/// </value>
		public static TAdapter GetAdapter<TAdapter>(this IObservableSeries<TAdapter> composition, object model) where TAdapter : ITaggable
		{
			// If the model is itself a tagged adapter, its tag is used, so either a model or its
			// adapter can be looked up.
			var taggable = model as ITaggable;
			var key = taggable != null ? taggable.Tag : model;

			var adapter = composition.Items.SingleOrDefault(item => item.Tag == key);

			// For a value-type TAdapter this null check never succeeds, because a missing adapter
			// yields a default value rather than null.
			if (adapter == null)
			{
				throw new InvalidOperationException(string.Format("An adapter for {0} does not exist.", model));
			}

			return adapter;
		}
	}
}
