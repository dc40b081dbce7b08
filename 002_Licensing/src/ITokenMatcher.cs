/*
 * Tells whether a named feature is set within a FeatureFlags value.
 */
namespace Licensing
{
    internal interface ITokenMatcher
    {
        bool HasFeature(string featureName, Licensing.FeatureFlags flags);
    }
}
