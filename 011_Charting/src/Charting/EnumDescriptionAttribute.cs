using System;
using System.Reflection;

namespace Charting
{
	/// <summary>
	/// This attribute is used for associating an additional, string value with 
	/// each member of an enum.
	/// </summary>
	public class EnumDescriptionAttribute : Attribute
	{
		private string description;

		public EnumDescriptionAttribute(string description)
		{
			this.description = description;
		}

		public string Description
		{
			get
			{
				return description;
			}
		}

		/// <summary>
		/// This method retrieves the description associated with the given enum value.
		/// </summary>
		/// <param name="enumValue">the enum value to retrieve a string for</param>
		/// <returns></returns>
		public static string GetDescription(Enum enumValue)
		{
			// GetField(ToString()) finds a field only when the value equals exactly one named
			// member. A combined or unnamed flag value returns null and falls back to ToString().
			FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
			if (fieldInfo == null)
			{
				return enumValue.ToString();
			}
			object[] objects = fieldInfo.GetCustomAttributes(typeof(EnumDescriptionAttribute), false); 

			// A member with no description attribute falls back to its own name.
			if (objects.Length == 0)
			{
				return enumValue.ToString();
			}

			// Only description attributes are returned above, so the first one is used.
			EnumDescriptionAttribute descriptionAttribute = objects[0] as EnumDescriptionAttribute;
			return descriptionAttribute.Description;
		}
	}
}
