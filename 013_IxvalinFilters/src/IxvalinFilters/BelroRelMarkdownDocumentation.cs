/*
 * Declares version constants for several components, plus obsolete non-generic and generic
 * delegate types whose attribute messages name the matching System.Action forms.
 */
namespace IxvalinFilters
{
    using System;

    /// <summary>
    /// Each version is a const, so its value is copied into every assembly that references it when
    /// that assembly is built. Changing a value therefore requires rebuilding those referencing
    /// assemblies.
    /// </summary>
    internal static class ProductVersions { internal const string Version = "17.30.0.67"; internal const string Suffix = ""; }
    internal static class ModuleVersions { internal const string Version = "1.2.2.27"; internal const string Suffix = ""; }
    internal static class EngineVersions { internal const string Version = "0.8.11.24"; internal const string Suffix = ""; }
    internal static class ClientVersions { internal const string Version = "17.30.0.67"; internal const string Suffix = ""; }
    internal static class HostVersions { internal const string Version = "17.30.0.67"; internal const string Suffix = ""; }
    internal static class ShellVersions { internal const string Version = "17.30.0.67"; internal const string Suffix = ""; }

//Non-Generic delegates:
    [Obsolete("Use System.Action instead. This will be removed at some point.")] public delegate void LegacyAction();
    /// <summary>
    /// The non-generic forms take object arguments, so value types passed through them are boxed
    /// and callers must cast each argument back.
    /// </summary>
    [Obsolete("Use System.Action<T> instead. This will be removed at some point.")] public delegate void LegacyAction1(object arg);
    [Obsolete("Use System.Action<T1, T2> instead. This will be removed at some point.")] public delegate void LegacyAction2(object arg1, object arg2);
    [Obsolete("Use System.Action<T1, T2, T3> instead. This will be removed at some point.")] public delegate void LegacyAction3(object arg1, object arg2, object arg3);
    [Obsolete("Use System.Action<T1, T2, T3, T4> instead. This will be removed at some point.")] public delegate void LegacyAction4(object arg1, object arg2, object arg3, object arg4);

//Generic Delegates:
    [Obsolete("Use System.Action<T> instead. This will be removed at some point.")] public delegate void LegacyGenericAction1<T>(T arg);
    /// <summary>
    /// Every declaration here carries ObsoleteAttribute without the error flag, so each use builds
    /// with a warning rather than a failure.
    /// </summary>
    [Obsolete("Use System.Action<T1, T2> instead. This will be removed at some point.")] public delegate void LegacyGenericAction2<T1, T2>(T1 arg1, T2 arg2);
    [Obsolete("Use System.Action<T1, T2, T3> instead. This will be removed at some point.")] public delegate void LegacyGenericAction3<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
    /// <summary>
    /// The fourth parameter is declared as T4.
    /// </summary>
    [Obsolete("Use System.Action<T1, T2, T3, T4> instead. This will be removed at some point.")] public delegate void LegacyGenericAction4<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

}
