/*
 * Reads the id and module type from the PluginModuleIdAttribute on the type argument, and throws
 * NotSupportedException when that attribute is absent.
 */
using System;
using BRASATRA.Plugin;

namespace Geometry
{
	public static class PluginModuleInfo
	{
		public static string GetModuleId<T>() => GetAttribute<T>().Id;

		public static PluginInstanceModuleType GetModuleType<T>() => GetAttribute<T>().Type;

		private static PluginModuleIdAttribute GetAttribute<T>()
		{
			var attribute = (PluginModuleIdAttribute) Attribute.GetCustomAttribute(typeof(T), typeof(PluginModuleIdAttribute));
			if (attribute == null) throw new NotSupportedException("Only types supported that have the 'PluginModuleId'-Attribute set.");

			return attribute;
		}
	}
}
