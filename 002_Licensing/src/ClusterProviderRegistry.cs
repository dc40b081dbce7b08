/*
 * Creates and keeps one history handle per editable item, and disposes it when the item leaves a
 * group. The constructor subscribes to ItemsRemoved on groups already present, then follows groups
 * being added and removed. Removing a whole group disposes the handles of all its tracked members.
 * A handle is built from the body of the first group whose members contain the item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

#pragma warning disable 1591

namespace Licensing
{
	[Export]
	internal class ClusterProviderRegistry : IHistoryFactory
	{
		private readonly IObservableSeries<IGroupNode2> groups;
		private readonly IPositionable                  position;
		/// <summary>
		/// Keyed by item; an entry exists only between CreateHandle and that item's removal.
		/// </summary>
		private Dictionary<IEditableItem, IHistoryHandle> handles =  new
		Dictionary<IEditableItem, IHistoryHandle>();

		public ClusterProviderRegistry(IObservableSeries<IGroupNode2> groupSeries, IPositionable positionable)
		{
			groups = groupSeries;
			position = positionable;
			OnGroupsAdded(groups.Items);
			groups.ItemsRemoved += OnGroupsRemoved;
			groups.ItemsAdded += OnGroupsAdded;
		}

		private void OnGroupsRemoved(IEnumerable<IGroupNode2> removed)
		{
			foreach(IGroupNode2 group in removed)
			{
				OnItemsRemoved(group.Members);
			}
		}
		
		private void OnGroupsAdded(IEnumerable<IGroupNode2> added)
		{
			foreach(IGroupNode2 group in added)
			{
				group.ItemsRemoved += OnItemsRemoved;
			}
		}
                
		private void OnItemsRemoved(IEnumerable<IEditableItem> removed)
		{
			// Items that never got a handle are skipped, so the dictionary lookup below cannot
			// miss.
			foreach(IEditableItem editableItem in removed.Where(IsTracked))
			{
				handles[editableItem].Dispose();
				handles.Remove(editableItem);
			}
		}

		/// <summary>
		/// Repeat calls return the stored handle. If no group contains the item it returns null and
		/// stores nothing, so a later call tries again.
		/// </summary>
		public IHistoryHandle CreateHandle(IEditableItem editableItem)
		{
			if(handles.ContainsKey(editableItem))
			{
				return handles[editableItem];
			}

			IGroupNode2 group = groups.Items.FirstOrDefault(candidate => candidate.Members.Contains(editableItem));
			if(group == null)
			{
				return null;
			}

			IHistoryHandle handle = NewHandle(editableItem, group.Body, position);
			handles[editableItem] = handle;
			return handle;
		}
		
		/// <summary>
		/// Being virtual, it can be overridden to return another IHistoryHandle.
		/// </summary>
		public virtual IHistoryHandle NewHandle(IEditableItem editableItem, Paths.PositionOrientation2 connectorSource, IPositionable positionable)
		{
			return new ClusterProjection(editableItem, positionable, connectorSource);
		}

		private bool IsTracked(IEditableItem editableItem)
		{
			return handles.ContainsKey(editableItem);
		}
	}

}
