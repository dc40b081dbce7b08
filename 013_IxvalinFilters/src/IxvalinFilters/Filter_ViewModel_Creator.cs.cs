/*
 * Keeps one replaceable provider for the whole process, and that provider creates a new
 * FiltersViewModel panel on each GetPanel call. The static constructor installs the default
 * instance, and SetInstance replaces it for every later Instance read.
 */
using IXVALIN.Filters.Gui.Interfaces;
using IXVALIN.Filters.Gui.WPF;

namespace IxvalinFilters
{
    public class FiltersFactory : IFilterPanelProvider
    {
        private static IFilterPanelProvider instance;

        static FiltersFactory()
        {
            Instance = new FiltersFactory();
        }

        public static IFilterPanelProvider Instance
        {
            get
            {
                return instance;
            }
            private set
            {
                instance = value;
            }
        }

        public IFilterPanel GetPanel()
        {
            return new FiltersViewModel();
        }

        /// <summary>
        /// No null check is made, so passing null leaves Instance returning null.
        /// </summary>
        public static void SetInstance(IFilterPanelProvider provider)
        {
            Instance = provider;
        }
    }
}
