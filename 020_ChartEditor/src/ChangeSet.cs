/*
 * Change log whose Items collection starts as an empty List; callers can fill or empty it but
 * cannot replace it.
 */
using System.Collections.Generic;
using s4dtg;

namespace ChartEditor
{
	public class ChangeSet : ChangeLogBase
	{
		public ICollection<IChange> Items
		{
			get
			{
				return this.items;
			}

			private set
			{
				this.items = value;
			}
		}

		public ChangeSet()
		{
			this.Items = new List<IChange>();
		}

		private ICollection<IChange> items;
	}
}
