/*
 * Holds one keyed configuration value with a parse mode and detail text, and supplies static
 * string helpers for quoting, unquoting and numbered names. SplitSuffix is the shared step behind
 * NextName here and behind NamedList.UniqueName.
 */
using System;

namespace s3
{
	public class ConfigEntry
	{
		private ParseMode mode=ParseMode.Lenient;

		private string key="";

		private string text="";

		private string detail="";

		public ConfigEntry()
		{
		}

		public ConfigEntry(ParseMode entryMode,string entryKey,string entryValue,string entryDetail)
		{
			mode=entryMode;
			key=entryKey;
			text=entryValue;
			detail=entryDetail;
		}

		public ParseMode Mode
		{
			get
			{
				return mode;
			}
			set
			{
				mode=value;
			}
		}

		public string Key
		{
			get
			{
				return key;
			}

			set
			{
				key = value;
			}
		}

		public string Value
		{
			get
			{
				return text;
			}

			set
			{
				text = value;
			}
		}

		public string Detail
		{
			get
			{
				return detail;
			}

			set
			{
				detail = value;
			}
		}

		/// <summary>
		/// Wraps a plain message as a Lenient entry with empty key and detail.
		/// </summary>
		public static ConfigEntry FromMessage(string message)
		{
			return new ConfigEntry(ParseMode.Lenient,"",message,"");
		}

		/// <summary>
		/// Differs from FromMessage by using Strict mode and an empty value.
		/// </summary>
		public static ConfigEntry Empty()
		{
			return new ConfigEntry(ParseMode.Strict,"","","");
		}
	}

	public class TextHelper
	{

		public class Symbols
		{
			public const char Quote='"';

			public const char Comma=',';

			public const char CarriageReturn='\r';

			public const char Null='\0';

			public const char Tab='\t';

			public const char LineFeed='\n';

			private Symbols()
			{
			}
		}

		private TextHelper()
		{

		}
	
		public static string Quote(string text)
		{
			return Quote(text,'"');
		}
		
		public static string Quote(string text,string marker)
		{
			return marker+text+marker;
		}
		
		public static string Quote(string text,char marker)
		{
			return marker.ToString()+text+marker.ToString();
		}
	
		/// <summary>
		/// Removes at most one marker from each end, and each check works on the text left by the
		/// previous one. A lone quote """ becomes empty, because the end check finds nothing left.
		/// </summary>
		public static string Unwrap(string text,string marker)
		{
			if(text.StartsWith(marker))
			{
				text=text.Substring(marker.Length);
			}
			if(text.EndsWith(marker))
			{
				text=text.Substring(0,text.Length-marker.Length);
			}
			return text;
		}
		
		public static string NextName(string name)
		{
			string stem;
			long number;
			TextHelper.SplitSuffix(name,out stem,out number);
			return stem+(number+1).ToString();
		}
		
		/// <summary>
		/// Scans back to the last non-digit; the trailing digits become number and the rest becomes
		/// stem. With no trailing digits, as in "Out" or an empty string, it returns false with
		/// stem=name and number=0. "ch0123" gives "ch" and 123, so leading zeros are lost. Only the
		/// last 18 digits are parsed, which keeps long.Parse in range; any earlier digits stay in
		/// stem.
		/// </summary>
		public static bool SplitSuffix(string name,out string stem,out long number)
		{
			int split=0;
			for(int i=name.Length-1;i>=0;i--)
			{
				string digit=name.Substring(i,1);
				if(digit != "0" && digit != "1" && digit != "2" && digit != "3" && digit != "4" 
					&& digit != "5" && digit != "6" && digit != "7" && digit != "8" && digit != "9")
				{
					split=i+1;
					break;
				}
			}
			stem=name;
			number=0;
			if(split<name.Length)
			{
				int digits=name.Length-split;
				if(digits>18)
				{
					split=name.Length-18;
				}
				stem=name.Substring(0,split);
				number=long.Parse(name.Substring(split,name.Length-split));
				return true;
			}
			return false;
		}
	}
}
