/*
 * Mirrors an observable series, but shows only one item while the selection value equals the tag
 * of an item in that series. The selectionOnly flag records which mode is active. Source changes
 * and selection changes become add and remove notifications that describe how Items changed. In
 * show-all mode Items is the source's own sequence, so source additions need only be forwarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
namespace Licensing
{
	internal class FilteredSourceSet<TItem> : IObservableSeries<TItem> where TItem : class, ITaggable
	{
		private readonly IValueHolder3 selection;
		private readonly IObservableSeries<TItem> source;
		private IEnumerable<TItem> items;
		private bool selectionOnly;
		public FilteredSourceSet( IObservableSeries<TItem> source, IValueHolder3 selection )
		{
			this.source = source;
			this.source.ItemsAdded += OnSourceItemsAdded;
			this.source.ItemsRemoved += OnSourceItemsRemoved;
			this.selection = selection;
			this.selection.ValueChanged += OnSelectionChanged;
			Initialize();
		}
		public IEnumerable<TItem> Items
		{
			get { return items; }
		}
		public event Action<IEnumerable<TItem>> ItemsAdded;
		public event Action<IEnumerable<TItem>> ItemsRemoved;
		/// <summary>
		/// The initial ItemsAdded is raised during construction, before any handler can be
		/// attached, so in effect this only sets the starting mode and Items.
		/// </summary>
		private void Initialize()
		{
			selectionOnly = HasSelection();
			if( selectionOnly )
			{
				ShowSelection();
			}
			else
			{
				ShowAll();
			}
		}
		private void ShowSelection()
		{
			TItem selected = GetSelection();
			items = new List<TItem> { selected };
			RaiseItemsAdded( items );
		}
		private void RemoveAll()
		{
			// The snapshot is taken before items is replaced, so subscribers receive what was
			// actually shown.
			IEnumerable<TItem> removed = items.ToList();
			items = new List<TItem>();
			RaiseItemsRemoved( removed );
		}
		private void ShowAll()
		{
			items = source.Items;
			RaiseItemsAdded( source.Items );
		}
		private void OnSourceItemsAdded( IEnumerable<TItem> added )
		{
			if( selectionOnly )
			{
				return;
			}
			RaiseItemsAdded( added );
		}
		private void OnSourceItemsRemoved( IEnumerable<TItem> removed )
		{
			if( !selectionOnly )
			{
				RaiseItemsRemoved( removed );
			}
			else if( removed.Any( IsSelected ) )
			{
				selectionOnly = false;
				RemoveAll();
				ShowAll();
			}
		}
		private void OnSelectionChanged( object value )
		{
			bool wasSelectionOnly = selectionOnly;
			selectionOnly = HasSelection();
			// Selected to selected swaps the single item. All to selected removes every other
			// item. Selected to all adds every item except the one already shown. With no match
			// before or after, nothing is raised.
			if( wasSelectionOnly && selectionOnly )
			{
				RemoveAll();
				ShowSelection();
			}
			else if( !wasSelectionOnly && selectionOnly )
			{
				TItem selected = GetSelection();
				IEnumerable<TItem> removed = source.Items.Where( item => item.Tag != selected.Tag ).ToList();
				items = new List<TItem> { selected };
				RaiseItemsRemoved( removed );
			}
			else if( wasSelectionOnly && !selectionOnly )
			{
				// ToList runs before items is reassigned on the next line, because IsNotCurrent
				// reads items.First(); if evaluated lazily, it would compare against the first
				// source item instead.
				IEnumerable<TItem> added = source.Items.Where( IsNotCurrent ).ToList();
				items = source.Items;
				RaiseItemsAdded( added );
			}
		}
		private void RaiseItemsAdded( IEnumerable<TItem> added )
		{
			Action<IEnumerable<TItem>> handler = ItemsAdded;
			if( handler != null )
			{
				handler( added );
			}
		}
		private void RaiseItemsRemoved( IEnumerable<TItem> removed )
		{
			Action<IEnumerable<TItem>> handler = ItemsRemoved;
			if( handler != null )
			{
				handler( removed );
			}
		}
		private bool HasSelection()
		{
			return source.Items.Any( IsSelectedSource );
		}
		private TItem GetSelection()
		{
			return source.Items.First( MatchesSelection );
		}
		public PlaybackState2 Summary
		{
			get { return source.Summary; }
		}
		public void Refresh()
		{
			throw new NotSupportedException();
		}
		private bool IsSelected( TItem item )
		{
			return item.Tag == selection.Value;
		}
		private bool IsNotCurrent( TItem item )
		{
			return item.Tag != items.First().Tag;
		}
		private bool IsSelectedSource( TItem item )
		{
			return item.Tag == selection.Value;
		}
		private bool MatchesSelection( TItem item )
		{
			return item.Tag == selection.Value;
		}
	}
}
