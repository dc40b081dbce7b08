/*
 * Edits flags enums in a property grid dropdown. A single FlagCheckedListBox per editor is loaded
 * with the current value, shown, and read back as the combined enum once the dropdown closes.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace Charting
{
	/// <summary>
	/// This is the Editor class, which simply sets the given Enum in the
	/// custom user control
	/// </summary>
	public class FlagsEditor : UITypeEditor
	{
		private FlagCheckedListBox checkList;

		public FlagsEditor()
		{
			checkList = new FlagCheckedListBox();
			checkList.BorderStyle = BorderStyle.None;
		}
		
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null)
			{
				if (provider != null)
				{
					IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

					if (service != null)
					{
						// The value is converted to the property's declared enum type; setting
						// SelectedEnum rebuilds the items for that type on every edit.
						checkList.SelectedEnum = (Enum)Convert.ChangeType(value, context.PropertyDescriptor.PropertyType);
						service.DropDownControl(checkList);
						return checkList.SelectedEnum;
					}
				}
			}
			// Null is returned when there is no instance, provider or service.
			return null;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

	}
}
