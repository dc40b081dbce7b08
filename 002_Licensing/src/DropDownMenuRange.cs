/*
 * Keeps a run of entries in a parent menu's drop-down, located from a tracked first item. When the
 * range is disabled, that first item is swapped for a placeholder element. When it is enabled, the
 * placeholder is removed. The list logic comes from the base class's Create call.
 */
using System.Windows.Forms;

namespace Licensing
{
	public class DropDownMenuRange : MenuRangeBase
	{
		private ToolStripMenuItem parentMenu;
		private ToolStripMenuItem firstItem;

		public DropDownMenuRange(ToolStripMenuItem parentMenu, ToolStripMenuItem firstItem, System.Action<int, string> emptyElement, string emptyText, bool addCaption, int maxEntries)
		{
			// Set before Create runs, so Create already sees this limit.
			this.MaxEntries = 48;
			this.ParentMenu = parentMenu;
			this.FirstItem = firstItem;
			this.Create(firstItem, emptyElement, emptyText, addCaption, maxEntries);
		}


		protected override ToolStripItemCollection MenuItems
		{
			get { return this.ParentMenu.DropDownItems; }
		}

		protected override int StartIndex
		{
			// The range is found again on every access, so items added or removed before it shift
			// it correctly.
			get { return this.MenuItems.IndexOf(this.FirstItem); }
		}

		protected override int EndIndex
		{
			// Exclusive end: if the first item is at 3 and there are 4 entries, the end is 7.
			get { return this.StartIndex + this.NumberOfEntries; }
		}

		private ToolStripMenuItem ParentMenu
		{
			get { return this.parentMenu; }
			set { this.parentMenu = value; }
		}
		private ToolStripMenuItem FirstItem
		{
			get { return this.firstItem; }
			set { this.firstItem = value; }
		}


		protected override void Enable()
		{
			this.MenuItems.Remove(this.EmptyElement);
		}

		protected override void SetFirstFile ( ToolStripMenuItem firstFile )
		{
			this.FirstItem = firstFile;
		}

		protected override void Disable()
		{
			// The placeholder goes in at the old first item's position, and FirstItem then points
			// to it so later IndexOf calls still find the range.
			int index = this.MenuItems.IndexOf(this.FirstItem);
			this.MenuItems.RemoveAt(index);
			this.MenuItems.Insert(index, this.EmptyElement);
			this.FirstItem = this.EmptyElement;
		}
	}
}
