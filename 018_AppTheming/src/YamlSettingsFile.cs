/*
 * Reads a YAML file that must hold exactly one document whose root is a mapping with scalar keys,
 * and exposes that mapping's top-level entries by key. Scalars come back as strings, sequences as
 * string lists, and nested mappings as further instances of this class. Lookups return null or
 * false when a key is absent or holds another kind of node.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using YamlDotNet.RepresentationModel;

namespace s4dti
{
	internal class YamlSettingsFile
	{
		private readonly Dictionary<string, YamlNode> entries;

		private YamlSettingsFile(Dictionary<string, YamlNode> entries)
		{
			this.entries = entries;
		}

		private static Dictionary<string, YamlNode> ToEntries(YamlMappingNode mapping)
		{
			if (mapping == null)
			{
				return null;
			}
			Dictionary<string, YamlNode> result;
			try
			{
				// A non-scalar key makes the cast throw, and a repeated key would make
				// ToDictionary throw; both are caught and turn the whole mapping into null.
				result = mapping.ToDictionary((KeyValuePair<YamlNode, YamlNode> pair) => ((YamlScalarNode)pair.Key).Value, (KeyValuePair<YamlNode, YamlNode> pair) => pair.Value);
			}
			catch
			{
				return null;
			}
			return result;
		}

		public static YamlSettingsFile Open(string path)
		{
			StreamReader val = new StreamReader(path);
			try
			{
				YamlStream val2 = new YamlStream();
				val2.Load(val);
				// An empty stream, or one with several documents, is rejected.
				if (val2.Documents.Count != 1)
				{
					return null;
				}
				Dictionary<string, YamlNode> val3 = ToEntries(val2.Documents[0].RootNode as YamlMappingNode);
				if (val3 == null)
				{
					return null;
				}
				return new YamlSettingsFile(val3);
			}
			finally
			{
				val.Close();
			}
		}

		public IEnumerable<string> GetKeys()
		{
			return entries.Select((KeyValuePair<string, YamlNode> entry) => entry.Key);
		}

		public bool TryGetScalar(string key, ref string value)
		{
			if (entries.ContainsKey(key))
			{
				YamlScalarNode val = entries[key] as YamlScalarNode;
				if (val != null)
				{
					value = val.Value;
					return true;
				}
			}
			return false;
		}

		public List<string> GetList(string key)
		{
			if (!entries.ContainsKey(key))
			{
				return null;
			}
			YamlSequenceNode val = entries[key] as YamlSequenceNode;
			if (val == null)
			{
				return null;
			}
			// Non-scalar items are skipped, and a sequence with no scalar items yields null rather
			// than an empty list.
			List<string> list = new List<string>();
			foreach (YamlNode item in val)
			{
				YamlScalarNode val2 = item as YamlScalarNode;
				if (val2 != null)
				{
					list.Add(val2.Value);
				}
			}
			if (list.Count > 0)
			{
				return list;
			}
			return null;
		}

		public YamlSettingsFile GetSection(string key)
		{
			if (!entries.ContainsKey(key))
			{
				return null;
			}
			Dictionary<string, YamlNode> val = ToEntries(entries[key] as YamlMappingNode);
			if (val != null)
			{
				return new YamlSettingsFile(val);
			}
			return null;
		}
	}
}
