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
			// member. A combined or unnamed flag value returns null and the next line throws.
			FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
			object[] objects = fieldInfo.GetCustomAttributes(false); 

			// A member with no attributes falls back to its own name.
			if (objects.Length == 0)
			{
				return enumValue.ToString();
			}

			// Only the first attribute is checked. If it is some other attribute type, the cast
			// gives null and reading Description throws.
			EnumDescriptionAttribute descriptionAttribute = objects[0] as EnumDescriptionAttribute;
			return descriptionAttribute.Description;
		}
	}
}
