/*
 * Compile-time build identification strings, visible only inside this assembly; because they are
 * const, each use site embeds the value.
 */
namespace App.Ui
{
    using System;

    internal static class BuildInfo
    {
        internal const String Version = "0.89.0.224";
        internal const String Suffix = "";
        internal const String Year = "2021";
        internal const String Sequence = "5";
        internal const String Patch = "5";
    }
}
