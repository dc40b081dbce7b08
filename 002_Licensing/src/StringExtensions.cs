/*
 * Copies a StringCollection into a List, and replaces each character that is invalid in file names
 * with one underscore. Example: "a:b" gives "a_b", and "a<>b" gives "a__b".
 */
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    public static class StringExtensions
    {
        public static IList<string> ToList(this System.Collections.Specialized.StringCollection collection)
        {
            return collection.Cast<string>().ToList();
        }

        public static string ToSafeFileName(this string fileName)
        {
            var invalids = System.IO.Path.GetInvalidFileNameChars();
            return string.Join("_", fileName.Split(invalids));
        }
    }
}
