using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Persistence2
{
    public class Helpers
    {
		public static IEnumerable<string> GetExistingDirectories(string s)
		{
			return s.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries).Where(Directory.Exists).ToList();
		}

		public static double ParseDoubleOr(string input, double defaultValue)
		{
			try
			{
				return double.Parse(_convertNumber(input));
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Doubles every ampersand in the given text.
		/// </summary>
		public static string EscapeAmpersands(string content)
		{
			for (var i = 0; content.IndexOf("&", i) >= 0; i = content.IndexOf("&", i), content = content.Insert(i, "&"), i += 2) { }

			return content;
		}

		public static string ExpandEscapes(string s)
		{
			s = s.Replace("\\t", '\t'.ToString());
			s = s.Replace("\\r\\n", Environment.NewLine);
			s = s.Replace("\\n", Environment.NewLine);
			return s;
		}

		public static string FileMd5(string fullpath)
		{
			string md5;
			using (Stream fs = new FileStream(fullpath, FileMode.Open, FileAccess.Read))
			{
				md5 = Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(fs));
				fs.Close();
			}
			return md5;
		}

		public static string BytesMd5(byte[] bytes)
		{
			return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(bytes));
		}

		public static string StringMd5(string text)
		{
			var enc = new UTF8Encoding();

			return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(enc.GetBytes(text)));
		}

		private static string _convertNumber(string input)
		{
			var sep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

			if (!sep.Equals("."))
			{
				input = input.Replace(".", sep);
			}
			if (!sep.Equals(","))
			{
				input = input.Replace(",", sep);
			}

			return input;
		}
	}
}
