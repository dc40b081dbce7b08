/*
 * Extension methods that join a sequence into one string by folding neighbouring pairs through a
 * format holding {0} and {1}. JoinLines turns each item into text, using ToString when no selector
 * is given, and passes the array to JoinWithFormat, which checks the format and then aggregates
 * left to right.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxvalinFilters
{
    public static class SequenceFormatting
    {
        public static string JoinLines<T>(this IEnumerable<T> items, Func<T, string> selector = null)
        {
            string[] lines = items.Select(selector ?? (item => item.ToString())).ToArray();
            // Aggregate without a seed throws on an empty sequence, so the empty case returns
            // early.
            if (lines.Length != 0)
            {
                return JoinWithFormat(lines, "{0}\r\n{1}");
            }
            return string.Empty;
        }

        public static string JoinWithFormat(this IEnumerable<string> items, string format = null)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = "{0}, {1}";
            }
            ValidateFormat(format);
            // With the default format, a, b, c gives "a, b", then "a, b, c". A single item comes
            // back unformatted.
            return items.Aggregate((first, second) => string.Format(format, first, second));
        }

        private static void ValidateFormat(string format)
        {
            if (!format.Contains("{0}"))
            {
                throw new ArgumentException("Format string misses placeholder for first parameter ('{0}').");
            }
            if (!format.Contains("{1}"))
            {
                throw new ArgumentException("Format string misses placeholder for second parameter ('{1}').");
            }
        }
    }
}
