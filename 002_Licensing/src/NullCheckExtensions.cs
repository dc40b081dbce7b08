/*
 * IsNotNull works for any reference type by negating a private reference-equality null test, since
 * == on an unconstrained class type parameter compares references.
 */
namespace Licensing
{
    public static class NullCheckExtensions
    {
        public static bool IsNotNull<T>(this T value) where T : class
        {
            return !value.IsNull();
        }

        private static bool IsNull<T>(this T value) where T : class
        {
            return value == null;
        }
    }
}
