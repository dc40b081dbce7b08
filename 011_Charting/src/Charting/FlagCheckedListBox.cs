using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Charting
{
	/// <summary>
	/// A CheckBox control that treats each item as a separate bit.  Checked
	/// items are simply bits that are turned on (==1).
	/// </summary>
	public class FlagCheckedListBox : CheckedListBox
	{
		#region Members
		private Container components;
		/// <summary>
		/// ApplyFlags sets this flag so that the SetItemChecked calls it makes do not re-enter
		/// OnItemCheck and recurse.
		/// </summary>
		private bool isUpdating;//keeps track of if we are in an Update and avoids problems that arise from recursive calls
		private Type enumType;//the type of the enum we are working with
		private Enum enumValue;//our currently selected enum value
		#endregion
		 
		#region Constructors
		public FlagCheckedListBox()
		{
			InitializeComponent();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		} 
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.CheckOnClick = true;
		}
		#endregion

		#region Item/Bit Management

		/// <summary>
		/// Adds an individual bit -- just like adding to the items list, but 
		/// without having to create a bit object first.
		/// <example><code>
		/// MyCheckedList.AddItem(1, "First");
		/// MyCheckedList.AddItem(2, "Second");
		/// </code></example>
		/// </summary>
		/// <param name="flag">The value to set the bit to when it is checked 
		/// (should be a power of two for best results)
		/// </param>
		/// <param name="label">The string to display for this bit</param>
		/// <returns></returns>
		public FlagItem AddItem(int flag, string label)
		{
			FlagItem item = new FlagItem(flag, label);
			Items.Add(item);
			return item;
		}

		public FlagItem AddItem(FlagItem item)
		{
			Items.Add(item);
			return item;
		}

		#endregion

		#region Updates

		/// <summary>
		/// Called when an individual item is checked.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnItemCheck(ItemCheckEventArgs e)
		{
			base.OnItemCheck(e);

			// Skipped during ApplyFlags, so only user clicks recompute the combined value.
			if (isUpdating)
				return;

			// Items must all be FlagItem; any other item type makes b null here and in the loops
			// below.
			FlagItem b = Items[e.Index] as FlagItem;
			this.SetItemFlag(b, e.NewValue);
		}

		/// <summary>
		/// Updates the checked state of the items based on the given bits.
		/// </summary>
		/// <param name="bits">the specific bits to set</param>
		protected void ApplyFlags(int bits)
		{
			isUpdating = true;

			for (int i = 0; i < Items.Count; i++)
			{
				FlagItem b = Items[i] as FlagItem;

				// A zero flag (such as a "None" member) is checked only when no bits are set at
				// all.
				if (b.Flag == 0)
				{
					SetItemChecked(i, bits == 0);
				}
				else if ((b.Flag & bits) == b.Flag && b.Flag != 0)
				{
					SetItemChecked(i, true);
				}
				else
				{
					SetItemChecked(i, false);
				}

			}

			isUpdating = false;
		}

		/// <summary>
		/// Update the checked state of the checked list.  Given a set of bits, 
		/// set the checked state based on that set of bits.
		/// </summary>
		/// <param name="item">the item to set</param>
		/// <param name="state">whether it is checked or not</param>
		protected void SetItemFlag(FlagItem item, CheckState state)
		{
			//an item without bits clears all others
			if (item.Flag == 0)
				ApplyFlags(0);

			int bits = 0;

			//first, get all bits that are currently checked
			for (int i = 0; i < Items.Count; i++)
			{
				FlagItem b = Items[i] as FlagItem;
				if (GetItemChecked(i))
					bits |= b.Flag;
			}

			// Unchecking a combined item clears all of its bits. For example, unchecking 3 while
			// bits are 7 leaves 4, which also unchecks the single items 1 and 2.
			if (state == CheckState.Unchecked)
				bits &= ~item.Flag;
			else
				bits |= item.Flag;

			ApplyFlags(bits);
		}

		/// <summary>
		/// Retrieve the bits that are currently set (from the checkbox).  This 
		/// retrieves the list of bits from the checkbox -- it doesn't tell you
		/// what is currently in the bits value, however -- that might be 
		/// different if you have your items set in a weird way.
		/// </summary>
		/// <returns>an integer where each bit represents the checked state of
		/// an individual item</returns>
		public int GetCombinedValue()
		{
			int bits = 0;

			for (int i = 0; i < Items.Count; i++)
			{
				FlagItem b = Items[i] as FlagItem;
				if (GetItemChecked(i))
				{
					bits |= b.Flag;
				}
			}

			return bits;
		}


		#endregion

		#region Usage Stuff
		/// <summary>
		/// Handles finding all of the cases of the enum you have selected and 
		/// adding them to the list.
		/// </summary>
		private void AddEnumItems()
		{
			string[] names = Enum.GetNames(enumType);
			foreach (string name in names)
			{
				object value = Enum.Parse(enumType, name);
				string label = EnumDescriptionAttribute.GetDescription((Enum)value);
				// The enum values are converted to int, so an enum backed by long or uint with
				// values above int.MaxValue overflows here.
				int mask = (int)Convert.ChangeType(value, typeof(int));
				AddItem(mask, label);
			}
		}

		/// <summary>
		/// Checks the items that match the current enum value.
		/// </summary>
		private void ApplyEnumValue()
		{
			int bits = (int)Convert.ChangeType(enumValue, typeof(int));
			ApplyFlags(bits);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The Enum value can be set or retrieved from the CheckList 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Enum SelectedEnum
		{
			get
			{
				// The checked items are OR-ed together and returned as the current enum type, so
				// the result can be a combination that is not a named member.
				object test = Enum.ToObject(enumType, this.GetCombinedValue());
				return (Enum)test;
			}
			// Rebuilds the item list from the new enum type on every assignment. A null value
			// throws at GetType.
			set
			{
				Items.Clear();
				enumType = value.GetType();
				enumValue = value;
				this.AddEnumItems();
				this.ApplyEnumValue();
			}
		}
		#endregion
	}
}
