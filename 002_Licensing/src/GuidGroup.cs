/*
 * Keeps a named list of item guids and tests it against lists of sound-source items by their
 * Identifier. FindMatching picks a group out of a list, RetainItems prunes guids whose items are
 * gone, and MatchesExactly compares one group with a list. Load reads back the label, count and
 * indexed guid strings that Save writes under one key.
 */
using Persistence2;
using Licensing;
using BRASATRA.Focus.Model;
using System;
using System.Collections.Generic;

namespace Licensing
{
	internal class GuidGroup : Persistence2.IPersistable
	{
		private readonly List<Guid> guids;

		private string name;

		public List<Guid> Guids => guids;

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public GuidGroup()
		{
			name = "";
			guids = new List<Guid>();
		}

		public static GuidGroup FindMatching(List<GuidGroup> groups, List<ISoundSourceItem> items)
		{
			// Returns the first group whose guid count equals the item count and whose every guid
			// is some item's Identifier; a null or empty group list gives null, and items must not
			// be null once a group is examined.
			if (groups != null && groups.Count > 0)
			{
				for (int i = 0; i < groups.Count; i++)
				{
					if (groups[i].Guids.Count != items.Count)
					{
						continue;
					}
					bool allFound = true;
					for (int j = 0; j < groups[i].Guids.Count; j++)
					{
						bool found = false;
						for (int k = 0; k < items.Count; k++)
						{
							if (groups[i].Guids[j] == items[k].Identifier)
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							allFound = false;
							break;
						}
					}
					if (allFound)
					{
						return groups[i];
					}
				}
			}
			return null;
		}

		public bool ContainsItem(ISoundSourceItem item)
		{
			if (item == null)
			{
				return false;
			}
			return Guids.Contains(item.Identifier);
		}

		public bool RetainItems(List<ISoundSourceItem> items)
		{
			List<Guid> itemIds = new List<Guid>();
			for (int i = 0; i < items.Count; i++)
			{
				itemIds.Add(items[i].Identifier);
			}
			bool result = false;
			// Walks backwards so RemoveAt does not shift entries still to be visited; returns true
			// if any guid was dropped.
			for (int index = guids.Count - 1; index >= 0; index--)
			{
				if (!itemIds.Contains(guids[index]))
				{
					guids.RemoveAt(index);
					result = true;
				}
			}
			return result;
		}

		public bool MatchesExactly(List<ISoundSourceItem> items)
		{
			// A null list never matches; with equal counts, each item must be found in the group.
			if (items != null && items.Count == Guids.Count)
			{
				for (int i = 0; i < items.Count; i++)
				{
					if (!ContainsItem(items[i]))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		public static int CompareByName(GuidGroup first, GuidGroup second)
		{
			// Has the Comparison shape that List.Sort takes, using culture-sensitive
			// string.Compare.
			return string.Compare(first.Name, second.Name);
		}

		public void Load(Persistence2.IValueStore store, string key)
		{
			name = store.GetValue(key + ".Label", name);
			guids.Clear();
			int count = store.GetValue(key + ".Count", 0);
			for (int i = 0; i < count; i++)
			{
				Guid item = new Guid(store.GetValue(key + ".Guid[" + i + "]", Guid.Empty.ToString()));
				// Empty guids are skipped, so the loaded list can be shorter than the stored
				// count; a malformed string makes the Guid constructor throw.
				if (item != Guid.Empty)
				{
					guids.Add(item);
				}
			}
		}

		public void Save(Persistence2.IValueStore store, string key)
		{
			store.SetValue(key + ".Label", Name);
			store.SetValue(key + ".Count", guids.Count);
			for (int i = 0; i < guids.Count; i++)
			{
				store.SetValue(key + ".Guid[" + i.ToString() + "]", guids[i].ToString());
			}
		}
	}
}
