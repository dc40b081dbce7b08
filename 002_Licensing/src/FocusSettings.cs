/*
 * Static holder of a single public string constant used as a key.
 */
namespace Licensing
{
    public static class FocusSettings
    {
        public const string FocusCompatibilityKey = "FocusCompatibilityV3_1_13";
    }
}
