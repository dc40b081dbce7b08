namespace Licensing
{
    static class ActiveRendererProvider
    {
        private static IProjectSettings current;

        public static void SetRenderer(IProjectSettings settings)
        {
            current = settings;
        }

        /// <summary>
        /// Creates a default TelvetixFocusProductInfo on the first read if none was set.
        /// SetRenderer(null) makes the next read create a new one.
        /// </summary>
        public static IProjectSettings GetRenderer()
        {
            if (current == null)
                current = new TelvetixFocusProductInfo();

            return current;
        }
    }
}
