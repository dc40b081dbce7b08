using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Licensing
{
	/// <summary>
	/// A range of menu items listing recently used files, newest first, in place of one menu item:
	/// when the list is empty that item (the placeholder) stands in the range's slot. Clicking an
	/// entry calls the handler with its index and file name. The list is kept in the user's
	/// application registry key, one value per entry (key + number).
	/// </summary>
	public abstract class MenuRangeBase
	{
		private readonly List<string> entries = new List<string>();
		private Action<int, string> entryClicked;
		private bool addCaption;
		private int numberOfEntries;

		protected int MaxEntries { get; set; }

		protected ToolStripMenuItem EmptyElement { get; private set; }

		/// <summary>
		/// The number of entry items in the menu (0 while the placeholder stands there).
		/// </summary>
		protected int NumberOfEntries
		{
			get { return this.numberOfEntries; }
		}

		protected abstract ToolStripItemCollection MenuItems { get; }

		protected abstract int StartIndex { get; }

		protected abstract int EndIndex { get; }

		/// <summary>
		/// Takes the placeholder out of the menu before the entries go in.
		/// </summary>
		protected abstract void Enable();

		/// <summary>
		/// Puts the placeholder in the slot of the first entry.
		/// </summary>
		protected abstract void Disable();

		protected abstract void SetFirstFile(ToolStripMenuItem firstFile);

		/// <summary>
		/// Takes the given menu item as the placeholder, reads the entries stored under the key and
		/// shows them; at most maxEntries, and never more than MaxEntries.
		/// </summary>
		protected void Create(ToolStripMenuItem firstItem, Action<int, string> entryClicked, string key, bool addCaption, int maxEntries)
		{
			this.EmptyElement = firstItem;
			this.entryClicked = entryClicked;
			this.addCaption = addCaption;
			this.MaxEntries = Math.Min(this.MaxEntries, maxEntries);
			using (Microsoft.Win32.RegistryKey store = Application.UserAppDataRegistry)
			{
				for (int i = 1; i <= this.MaxEntries; i++)
				{
					string fileName = store.GetValue(key + i) as string;
					if (!string.IsNullOrEmpty(fileName) && !this.Contains(fileName))
					{
						this.entries.Add(fileName);
					}
				}
			}
			this.Refresh();
		}

		/// <summary>
		/// Puts the file at the top of the list; the oldest entry drops out when the list is full.
		/// </summary>
		public void AddEntry(string fileName)
		{
			this.entries.RemoveAll(entry => string.Equals(entry, fileName, StringComparison.OrdinalIgnoreCase));
			this.entries.Insert(0, fileName);
			if (this.entries.Count > this.MaxEntries)
			{
				this.entries.RemoveRange(this.MaxEntries, this.entries.Count - this.MaxEntries);
			}
			this.Refresh();
		}

		public void RemoveEntry(string fileName)
		{
			this.entries.RemoveAll(entry => string.Equals(entry, fileName, StringComparison.OrdinalIgnoreCase));
			this.Refresh();
		}

		/// <summary>
		/// Stores the entries under the key, and removes the values of entries no longer listed.
		/// </summary>
		public void SaveEntries(string key)
		{
			using (Microsoft.Win32.RegistryKey store = Application.UserAppDataRegistry)
			{
				for (int i = 1; i <= this.MaxEntries; i++)
				{
					if (i <= this.entries.Count)
					{
						store.SetValue(key + i, this.entries[i - 1]);
					}
					else
					{
						store.DeleteValue(key + i, false);
					}
				}
			}
		}

		private bool Contains(string fileName)
		{
			return this.entries.Exists(entry => string.Equals(entry, fileName, StringComparison.OrdinalIgnoreCase));
		}

		private void Refresh()
		{
			int start = this.StartIndex;
			if (start < 0)
			{
				return;
			}
			// Only the first item of the range stays: the placeholder or the first entry.
			for (int i = this.EndIndex - 1; i > start; i--)
			{
				this.MenuItems.RemoveAt(i);
			}
			if (this.entries.Count == 0)
			{
				if (this.numberOfEntries > 0)
				{
					this.Disable();
				}
				this.numberOfEntries = 0;
				return;
			}
			if (this.numberOfEntries == 0)
			{
				this.Enable();
			}
			else
			{
				this.MenuItems.RemoveAt(start);
			}
			for (int i = 0; i < this.entries.Count; i++)
			{
				int index = i;
				string fileName = this.entries[i];
				ToolStripMenuItem item = new ToolStripMenuItem(this.addCaption ? "&" + (i + 1) + " " + fileName : fileName);
				item.Click += (sender, e) => this.entryClicked(index, fileName);
				this.MenuItems.Insert(start + i, item);
				if (i == 0)
				{
					this.SetFirstFile(item);
				}
			}
			this.numberOfEntries = this.entries.Count;
		}
	}
}
