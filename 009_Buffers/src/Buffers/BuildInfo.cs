/*
 * Holds fixed build identification values for the Buffers code as compile-time constants.
 */
namespace Buffers
{
   internal static class BuildInfo
   {
      internal const string Version = "1.0.0.3";
      internal const string Tag = "";
   }
}
