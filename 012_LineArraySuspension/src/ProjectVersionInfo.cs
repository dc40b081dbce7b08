// Do NOT make changes on this file. 

using System;

/// <summary>
/// Version number and additonal information about a build
/// </summary>
internal static class ProjectVersionInfo
{
    /// <summary>
    /// Version number for a build
    /// </summary>
    internal const string Number =  "1.3.0.10";

    /// <summary>
    /// Additional infomation about the build
    /// </summary>
    internal const string InfoText =  "";
}
