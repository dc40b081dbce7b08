/*
 * Holds one node of a change tree: an IChange with an origin identifier, visibility and lock
 * flags, a title, a caption and a list of child changes. The constructor gives each instance its
 * own fresh EditState and an empty List, so Origin and Children are non-null after construction.
 * Their private setters keep those instances fixed, while the list contents stay editable.
 */
using System.Collections.Generic;
using s4dtg;
using EditState = S4.Core.ObjectId;

namespace ChartEditor
{
	public class ChangeItem : IChange
	{
		public EditState Origin
		{
			get
			{
				return this.origin;
			}

			private set
			{
				this.origin = value;
			}
		}

		public bool IsVisible
		{
			get
			{
				return this.isVisible;
			}

			set
			{
				this.isVisible = value;
			}
		}

		public bool IsLocked
		{
			get
			{
				return this.isLocked;
			}

			set
			{
				this.isLocked = value;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}

			set
			{
				this.title = value;
			}
		}

		public string Caption
		{
			get
			{
				return this.caption;
			}

			set
			{
				this.caption = value;
			}
		}

		public ICollection<IChange> Children
		{
			get
			{
				return this.children;
			}

			private set
			{
				this.children = value;
			}
		}

		public ChangeItem()
		{
			this.Origin = new EditState();
			this.Children = new List<IChange>();
		}

		private EditState origin;

		private bool isVisible;

		private bool isLocked;

		private string title;

		private string caption;

		private ICollection<IChange> children;
	}
}
