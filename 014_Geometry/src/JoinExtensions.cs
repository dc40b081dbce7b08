/*
 * Joins strings pairwise by folding them through a format pattern that has two placeholders.
 * JoinLines maps items to text and passes them to JoinWith with a CRLF pattern.
 */
using System;
using System.Linq;


namespace Geometry
{
	using System.Collections.Generic;

	public static class JoinExtensions
	{
		public static string JoinLines<T>(this IEnumerable<T> items, Func<T, string> selector = null)
		{
			var lines = items.Select(selector ?? (item => item.ToString())).ToArray();

			// Aggregate throws on an empty sequence, so the empty case returns string.Empty
			// instead of calling JoinWith.
			return (lines.Length > 0) ? lines.JoinWith("{0}\r\n{1}") : string.Empty;
		}

		public static string JoinWith(this IEnumerable<string> items, string format = null)
		{
			string pattern = format;

			if (string.IsNullOrEmpty(pattern)) pattern = "{0}, {1}";

			ValidateFormat(pattern);

			// Folds from the left. For ["a","b","c"] with the default pattern, this gives "a, b"
			// and then "a, b, c".
			return items.Aggregate((left, right) => string.Format(pattern, left, right));
		}

		private static void ValidateFormat(string format)
		{
			if (!format.Contains("{0}")) throw new ArgumentException("Format string misses placeholder for first parameter ('{0}').");
			if (!format.Contains("{1}")) throw new ArgumentException("Format string misses placeholder for second parameter ('{1}').");
		}
	}
}
