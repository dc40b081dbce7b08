using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Reflection;
namespace Charting{internal static class BuildInfo{internal const string Version="1.1.2.17066";internal const string VersionSuffix="";}}
