/*
 * Converts between bool and the exact lowercase strings "true" and "false".
 */
using System;

namespace Licensing
{
    public static class FlagStateConverter // converter flag states/strings
    {
        public static string FlagToString(bool flag)
        {
            if (!flag)
            {
                return "false";
            }
            return "true";
        }

        public static bool StringToFlag(string text)
        {
            switch (text)
            {
                case "true":
                    return true;
                case "false":
                    return false;
            }
            // Matching is exact and case-sensitive, so "True", " true" or null all fall through to
            // this ArgumentException.
            throw new ArgumentException("Unknown flag state: " + text);
        }
    }
}
