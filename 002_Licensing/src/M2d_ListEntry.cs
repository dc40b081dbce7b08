/*
 * Orders SortItem entries by name, then by the module's position in a given list, then by the
 * filter flag, then by the filter path. Also defines a small read-only holder for a value with
 * checked and enabled flags.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
	class ItemComparer : IComparer<SortItem>
	{
		private readonly List<ICanvasItem> order;

		public ItemComparer(List<ICanvasItem> order)
		{
			this.order = order;
		}

		public int Compare(SortItem xc, SortItem yc)
		{
			// --- compare module name -------------
			int comp = String.Compare(xc.Name, yc.Name);
			if (comp != 0)
				return comp;

			// --- compare module type -------------
			comp = this.order.IndexOf(xc.Module) - this.order.IndexOf(yc.Module);
			if (comp != 0)
				return comp; // not equal

			// ---  compare filter in or out -------
			int xInt = xc.Filter_InOut ? 1 : 0;
			int yInt = yc.Filter_InOut ? 1 : 0;
			comp = xInt - yInt;
			if (comp != 0)
				return comp;

			comp = String.Compare(xc.Filter_PfadModuleMd, yc.Filter_PfadModuleMd);

			return comp;
		}
	}

	/// <summary>
	/// All three values are fixed at construction, because the setters are private.
	/// </summary>
	class ItemState
	{
		// --- private variables ---------------
		object value;
		bool isChecked;
		bool isEnabled;


		// --- constructor ----------------------
		public ItemState(object value, bool isChecked, bool isEnabled)
		{
			this.Value = value;
			this.IsChecked = isChecked;
			this.IsEnabled = isEnabled;
		}


		public object Value
		{
			get { return this.value; }
			private set { this.value = value; }
		}
		public bool IsChecked
		{
			get { return this.isChecked; }
			private set { this.isChecked = value; }
		}
		public bool IsEnabled
		{
			get { return this.isEnabled; }
			private set { this.isEnabled = value; }
		}
	}
}
